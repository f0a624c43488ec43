/*
 * Simulates the kayak and its paddler. Update reads paddle input each frame, plays sound and
 * splash effects, and latches paddle presses. FixedUpdate then applies physics from the water or
 * air settings: drag, current force, alignment torques, forward thrust and paddle torques.
 * Controls apply only while the player is alive. Die and Revive switch the paddler between an
 * animated rig and a ragdoll of child rigidbodies. Block, UnBlock and PostIntro freeze and release
 * the kayak and its scorers around the intro; CoreGameController calls Setup, Revive and Block in
 * that order on spawn.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class KayakController : MonoBehaviour
{
    public KayakConfig config;

    public IInputController inputController;

    /// <summary>
    /// Center of mass used while dead, to change how the body tumbles; Revive restores the computed
    /// one.
    /// </summary>
    public Vector3 centerOfMass;

    public ParticleSystem waterTrail;

    public SFX paddleSFX;

    public FX dieFX;

    public Rigidbody characterBody;

    public Animator rootAnimator;

    public Animator characAnimator;

    public ParticleSystem splashFxPrefab;
    public Transform splashFxLeft;
    public Transform splashFxRight;

    public FX splashFxMiddle;
    public Transform splashFxMiddleParent;

    /// <summary>
    /// Impulse in the character body's local space, applied once on death.
    /// </summary>
    public Vector3 dieForce;

    Rigidbody body;

    WaterZoneHandler waterZone;

    public TileInstance CurrentTile { get { return tileHandler.CurrentTile; } }
    public TileHandler TileHandler { get { return tileHandler; } }

    public PlayerGameState PlayerState { get; private set; }

    TileHandler tileHandler;

    /// <summary>
    /// Per-side flag set by a press in Update and consumed in FixedUpdate, so a press is not lost
    /// on frames without a physics step.
    /// </summary>
    Dictionary<PaddleSide, bool> paddleTriggered;

    private void Start()
    {
        paddleTriggered = new Dictionary<PaddleSide, bool>()
        {
            {PaddleSide.LEFT, false},
            {PaddleSide.RIGHT, false}
        };
    }

    private void Awake()
    {
        // Awake runs on Instantiate, so these are found before CoreGameController calls Setup,
        // Revive and Block right after spawning.
        this.GetRequiredComponentInChildren(ref body);
        this.GetRequiredComponentInChildren(ref waterZone);
        this.GetRequiredComponentInChildren(ref tileHandler);
    }

    public void Setup(PlayerGameState playerState)
    {
        this.PlayerState = playerState;
        // The Scorer must sit on the same object; it shares this PlayerGameState.
        Scorer scorer = this.GetRequiredComponent<Scorer>();
        scorer.Setup(playerState);
    }

    void Update()
    {
        PaddleUpdate(PaddleSide.LEFT, splashFxLeft, splashFxPrefab);
        PaddleUpdate(PaddleSide.RIGHT, splashFxRight, splashFxPrefab);

        if(waterZone.IsInWater)
        {
            // Play is called only when paused, so it does not restart a trail that is already
            // emitting.
            if(waterTrail.isPaused)
            {
                waterTrail.Play();
            }
        }
        else
        {
            waterTrail.Pause();
        }

        // Blend 0 plays the in-water animation and 1 the airborne one.
        characAnimator.SetFloat("AirBlend", waterZone.IsInWater? 0 : 1);
    }

    float GetPaddleSideSign(PaddleSide side)
    {
        // Left maps to -1 and right to +1; this sign sets both the stereo pan and the direction of
        // the paddle torque.
        if(side == PaddleSide.LEFT)
            return -1;
        return 1;
    }

    void PaddleUpdate(PaddleSide side, Transform splashFxPoint, ParticleSystem splashPartFx)
    {
        float sign = GetPaddleSideSign(side);

        // PADDLE ANIM + SPLASH FX =======================
        if(inputController.PaddleDown(side))
        {
            paddleTriggered[side] = true;

            // SFX
            paddleSFX.Play(this.transform).audioSource.panStereo = sign;
        }

        // The splash comes on release, and only in water.
        if(this.waterZone.IsInWater && inputController.PaddleUp(side))
        {
            // Taken from the pool and parented under the side's splash point, at zero offset.
            var partFx = PoolsManager.InstantiatePrefab(splashPartFx, splashFxPoint, Vector3.zero, default(Quaternion), false);

            partFx.gameObject.SetActive(true);

            partFx.Play();
        } 
    }

    private void FixedUpdate()
    {
        // One physics profile at a time: water settings while in the water zone, air settings
        // otherwise.
        KayakZoneConfig zoneConfig = waterZone.IsInWater ? config.waterConfig : config.airConfig;

        ApplyZoneConfig(zoneConfig);

        // apply curents
        Vector3 zoneForce = ApplyZoneForce(zoneConfig);

        // Apply Controls only when the player is active
        if(PlayerState.alive)
        {
            ApplyZoneControl(zoneConfig, zoneForce);
            ApplyRotationControl(zoneConfig);
        }
    }

    Vector3 ApplyZoneForce(KayakZoneConfig zoneConfig)
    {
        // A zero multiplier skips the force entirely and reports none for alignment.
        if(zoneConfig.currentForce != 0)
        {
            Vector3 force = zoneConfig.currentForce * waterZone.CurrentForce;
            body.AddForce(force);
            return force;
        }
        return Vector3.zero;
    }

    void ApplyZoneControl(KayakZoneConfig zoneConfig, Vector3 zoneForce)
    {
        if(zoneConfig.currentForce != 0 && zoneConfig.alignToCurrentTorque > 0)
        {
            // The kayak's right axis in world space; the torque is largest when the current hits
            // it side-on and zero when the current runs along the kayak.
            Vector3 heading = transform.rotation * Vector3.right;
            float dot = Vector3.Dot(zoneForce.normalized, heading);
            float torque = dot * zoneConfig.alignToCurrentTorque * waterZone.TorqueRatio;

            Vector3 torqueVector = new Vector3(0, torque,0);
            body.AddTorque(torqueVector);
        }

        if(zoneConfig.alignToHorizontalTorque > 0)
        {
            // Compares the kayak's down axis with world forward; the pitch torque is zero when
            // they are at right angles, i.e. when the kayak lies level.
            Vector3 heading = transform.localRotation * Vector3.down;
            float dot = Vector3.Dot(Vector3.forward, heading);
            float torque = dot * zoneConfig.alignToHorizontalTorque;

            Vector3 torqueVector = new Vector3(torque,0,0);
            body.AddRelativeTorque(torqueVector);
        }

        if(zoneConfig.constantForwardForce != 0)
        {
            Vector3 constantForce = zoneConfig.constantForwardForce * Vector3.forward;
            // Thrust along the kayak's own forward axis.
            body.AddRelativeForce(constantForce);
        }

        ApplyPaddleControl(zoneConfig, PaddleSide.LEFT, "PaddleLeft");
        ApplyPaddleControl(zoneConfig, PaddleSide.RIGHT, "PaddleRight");
    }

    void ApplyPaddleControl(KayakZoneConfig config, PaddleSide side, string animatorParamName)
    {
        float sign = GetPaddleSideSign(side);

        bool isPaddling = false;

        // A fresh press gives one instant impulse, then the flag is cleared so it applies once.
        if(paddleTriggered[side])
        {
            Vector3 paddleStartTorqueVector = new Vector3(0, config.paddleStartTorque * sign, 0);
            body.AddTorque(paddleStartTorqueVector, ForceMode.Impulse);
            paddleTriggered[side] = false;

            isPaddling = true;
        }

        // continue paddling
        if(inputController.PaddleStay(side))
        {
            // Holding keeps adding a steady torque each physics step on top of the impulse.
            Vector3 paddleTorqueVector = new Vector3(0, config.paddleStayTorque * sign, 0);
            body.AddTorque(paddleTorqueVector);

            isPaddling = true;
        }

        // Animation switch
        characAnimator.SetBool(animatorParamName, isPaddling);
    }

    void ApplyRotationControl(KayakZoneConfig config)
    {
        // Empirical solution : remove uncessary z rotation
        Vector3 eulerAngles = this.transform.localRotation.eulerAngles;
        // Only the roll is zeroed, so the kayak never leans sideways while it is controlled.
        eulerAngles.z = 0;

        this.transform.localRotation = Quaternion.Euler(eulerAngles);
    }

    void ApplyZoneConfig(KayakZoneConfig config)
    {
        // apply drags and stuff
        body.drag = config.linearDrag;
        // Set on every physics step, so switching between water and air takes effect at once.
        body.angularDrag = config.angularDrag;

        if(!PlayerState.alive)
        {
            // HACK : to look a more like tumbling
            body.angularDrag = 0.1f;
            body.centerOfMass = this.centerOfMass;
        }
    }

    public void Die()
    {
        // God mode makes the kayak immune; the alive check makes a second hit do nothing.
        if(!PlayerState.godMode && PlayerState.alive)
        {
            dieFX.PlayInstance(characAnimator.gameObject.transform);

            // Lifts the Z-rotation freeze so the kayak can roll as it tumbles.
            body.constraints = RigidbodyConstraints.None;

            PlayerState.alive = false;

            // Disabling the animator lets the child rigidbodies take over as a ragdoll.
            characAnimator.enabled = false;

            foreach (Rigidbody r in characAnimator.gameObject.transform.GetComponentsInChildren<Rigidbody>())
            {
                r.isKinematic = false;
                // Each ragdoll part starts with the kayak's velocity, so the body flies on with
                // the boat.
                r.velocity = body.velocity;

                Collider col = r.GetComponent<Collider>();
                if(col != null)
                {
                    col.enabled = true;
                }
            }

            characterBody.AddRelativeForce(dieForce, ForceMode.Impulse);
        }
    }

    public void Revive()
    {
        // Marks the player alive before the ragdoll is undone.
        PlayerState.alive = true;

        waterZone.Reset();

        tileHandler.Reset();

        if(body != null)
        {
            body.angularVelocity = Vector3.zero;
            body.velocity = Vector3.zero;
            body.ResetCenterOfMass();

            // Back to the normal running constraint: free to move, roll locked.
            body.constraints = RigidbodyConstraints.FreezeRotationZ;
        }

        characAnimator.enabled = true;

        foreach (Rigidbody r in characAnimator.gameObject.transform.GetComponentsInChildren<Rigidbody>())
        {
            // Ragdoll parts go back to kinematic, with colliders off, so the animator drives the
            // body again.
            r.isKinematic = true;

            Collider col = r.GetComponent<Collider>();
            if(col != null)
            {
                col.enabled = false;
            }
        }

        // Resets to the identity rotation, so a respawn always faces the default direction.
        transform.rotation = Quaternion.identity;
    }

    public void Block()
    {
        body.angularVelocity = Vector3.zero;
        body.velocity = Vector3.zero;

        // Locks every position and rotation axis, so the kayak stays put during the intro.
        body.constraints = RigidbodyConstraints.FreezePositionY 
        | RigidbodyConstraints.FreezeRotationX 
        | RigidbodyConstraints.FreezeRotationY 
        | RigidbodyConstraints.FreezeRotationZ 
        | RigidbodyConstraints.FreezePositionX
        | RigidbodyConstraints.FreezePositionZ;

        // Scorers and the trigger are off while blocked, so nothing scores or reacts before the
        // run starts.
        GetComponent<NearbyObstacleScorer>().enabled = false;
        GetComponent<PickupScorer>().enabled = false;
        GetComponent<AirScorer>().enabled = false;
        GetComponent<Trigger>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
    }

    public void UnBlock(bool skipIntro)
    {
        // Releases everything but roll; the body stays kinematic until PostIntro.
        body.constraints = RigidbodyConstraints.FreezeRotationZ;

        if(skipIntro)
        {
            characAnimator.SetTrigger("QuickStart");
            rootAnimator.SetTrigger("QuickStart");
            // A quick start skips the intro animation, so scoring and physics start at once.
            PostIntro();
        }
        else
        {
            characAnimator.SetTrigger("Start");
            rootAnimator.SetTrigger("Start");

            // In the full intro only the trigger comes back; scoring and physics wait until
            // PostIntro is called.
            GetComponent<Trigger>().enabled = true;
        }
    }

    public void PostIntro()
    {
        GetComponent<NearbyObstacleScorer>().enabled = true;
        GetComponent<PickupScorer>().enabled = true;
        GetComponent<AirScorer>().enabled = true;
        GetComponent<Trigger>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Landing on a water ground keeps only the horizontal velocity, so the kayak neither
        // bounces nor sinks into it.
        if(collision.collider.GetComponent<WaterGround>())
        {
            Vector3 surfaceVel = body.velocity;
            surfaceVel.y = 0;

            body.velocity = surfaceVel;
        }
    }
}
