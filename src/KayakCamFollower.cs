/*
 * Moves a camera rig with the kayak and turns it smoothly around the Y axis as the river bends.
 * Each time the kayak enters a new tile, that tile's rotation is added to a running total. The
 * rotations of the next few tiles are then added with shrinking weights, so the camera turns ahead
 * of the bend. Mathf.SmoothDamp eases the current yaw toward that target every frame. After death
 * the rig follows the character's body and stops turning; an animator receives start triggers and
 * a portrait flag.
 */
using Common;
using UnityEngine;

public class KayakCamFollower : MonoBehaviour
{
    [SerializeField]
    AnimationCurve curve;

    [SerializeField]
    private float smoothTime;

    [SerializeField]
    private float maxSmoothSpeed;

    [SerializeField]
    private KayakController target;

    [SerializeField]
    int numberTilesAhead;

    [SerializeField]
    float tilesAheadRatio;

    [SerializeField]
    private Animator animator;
    
    /// <summary>
    /// Index of the tile whose rotation was last added; a tile is counted once, when CurrentTile's
    /// index first differs from it.
    /// </summary>
    int lastTile = 0;
    /// <summary>
    /// Sum of the rotations of every tile entered since Reset, in degrees of yaw.
    /// </summary>
    float cumulatedRotation = 0;
    float targetRotation =0;
    /// <summary>
    /// Smoothed yaw applied to the transform; smoothVelocity is SmoothDamp's running velocity for
    /// it.
    /// </summary>
    float currentRotation =0;

    float smoothVelocity = 0;


    private void Start()
    {
        if(target != null)
        {
            Reset(target);
        }
    }

    public void Reset(KayakController target)
    {
        this.target = target;
        this.currentRotation = 0;
        this.cumulatedRotation = 0;
    }

    public void Go(bool skipIntro)
    {
        if(skipIntro)
        {
            this.animator.SetTrigger("QuickStart");
        }
        else
        {
            this.animator.SetTrigger("Start");
        }
    }

    public void Trigger(string triggerName)
    {
        this.animator.SetTrigger(triggerName);
    }

    void Update()
    {
        if(target.PlayerState.alive)
        {
            // Simple alignement on target
            this.transform.position = target.transform.position;
            // Rotation is only updated while alive, so after death the rig keeps its last yaw.
            SmoothRotate();
        }
        else
        {
            // Follow the character
            this.transform.position = target.characterBody.transform.position;
        }

        // Set each frame, so rotating the device switches the animator's layout while running.
        bool portrait = Screen.width < Screen.height;
        this.animator.SetBool("Portrait", portrait);
    }

    void SmoothRotate()
    {
        if(target.CurrentTile != null && target.CurrentTile.Index != this.lastTile)
        {
            // accumulate rotation
            cumulatedRotation += target.CurrentTile.Rotation;
            lastTile = target.CurrentTile.Index;

            targetRotation = this.cumulatedRotation;

            // Look ahead and directions to next tile

            float ratio = this.tilesAheadRatio;
            int lookAheadCount = 1;
            // Adds at most numberTilesAhead upcoming tiles, stopping early at the last one.
            for (TileInstance t = target.CurrentTile; t.Next != null && lookAheadCount <= numberTilesAhead; t = t.Next)
            {
                targetRotation += t.Next.Rotation * ratio;
                // Weights shrink by squaring: with tilesAheadRatio 0.5, the next three tiles weigh
                // 0.5, 0.25 and 0.0625; a ratio of 1 or more keeps or grows them.
                ratio = ratio * ratio;
                lookAheadCount ++;
            }
        }

        // Runs every frame, even without a tile change, so the yaw keeps easing toward the last
        // target.
        currentRotation = Mathf.SmoothDamp(currentRotation, targetRotation, ref smoothVelocity, smoothTime);

        // Only the Y angle is replaced; X and Z keep their current values.
        Vector3 targetRotationEuler = transform.rotation.eulerAngles;
        targetRotationEuler.y = currentRotation;
        Quaternion targetRotationRoundY = Quaternion.Euler(targetRotationEuler);

        transform.rotation = targetRotationRoundY;
    }
}
