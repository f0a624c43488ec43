/*
 * Reusable effect prefab. PlayInstance takes a pooled instance under the given parent, activates
 * it and plays it. Playing fires an animator trigger named Play, starts particles, plays a sound
 * and notifies the camera follower, each only when it is configured.
 */
using Common;
using UnityEngine;

public class FX : MonoBehaviour {

    [SerializeField] public Animator animator;
    [SerializeField] public ParticleSystem particles;
    [SerializeField] public SFX soundFx = null;
    [SerializeField] public bool SFXOnLevelRoot;
    [SerializeField] public string cameraTrigger;

    public SFXInstance SfxInstance { get; private set; }

    public FX PlayInstance(Transform parent)
    {
        var instance = Common.PoolsManager.InstantiatePrefab(this, parent);
        instance.gameObject.SetActive(true);
        instance.PlayInternal();
        return instance;
    }
    

    protected void PlayInternal()
    {
        if (animator != null)
        {
            animator.SetTrigger("Play");
        }
        if (particles != null)
        {
            particles.Play();
        }
        if (soundFx != null)
        {
            LevelGenerator leveGenerator = null;

            // With SFXOnLevelRoot and a LevelGenerator above, the sound is parented to the level
            // root but placed at this effect's position, so it moves with the level rather than
            // with this effect. Otherwise it is parented to the effect itself.
            if (SFXOnLevelRoot && (leveGenerator = GetComponentInParent<LevelGenerator>()) != null)
            {
                SfxInstance = soundFx.Play(leveGenerator.transform);
                SfxInstance.transform.position = this.transform.position;
            }
            else
            {
                SfxInstance = soundFx.Play(this.transform);
            }
        }

        if (!string.IsNullOrEmpty(cameraTrigger))
        {
            var cameraFollower = Camera.main.GetComponentInParent<KayakCamFollower>();
            if (cameraFollower)
            {
                cameraFollower.Trigger(cameraTrigger);
            }
        }
    }
}
