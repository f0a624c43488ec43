/*
 * Applies a water current inside a trigger. While a WaterZoneHandler's collider stays inside, the
 * zone sends it the force vector, torque ratio and priority on each physics step. Enter and exit
 * push and pop the handler's count of colliding water. The force points along the zone's forward
 * axis, turned by additionalRotation and scaled to length forceRatio.
 */
using UnityEngine;
using Common;

[RequireComponent(typeof(Collider))]
public class WaterCurrentZone : MonoBehaviour, PooledObjectListener
{
    [SerializeField]
    private int priority;
    private bool forceVectValid = false;
    private Vector3 forceVect;
    private Vector3 ForceVect { get { if (!forceVectValid) ComputeForceVect(); return forceVect; } }
    [SerializeField]
    private float forceRatio = 1f;
    [SerializeField]
    private Vector3 additionalRotation = Vector3.zero;
    [SerializeField]
    private float torqueRatio = 1f;

    private static Vector3 ComputeForceVect(Transform transform, Vector3 additionalRotation, float forceRatio)
    {
        var addRot = additionalRotation;
        // On a mirrored zone (negative world x scale), the added yaw flips so the current bends
        // the mirrored way: a yaw of 20 becomes -20.
        if (transform.lossyScale.x < 0)
        {
            addRot.y = -addRot.y;
        }
        // The rotated forward vector has unit length, so the result's length equals forceRatio: a
        // ratio of 2 gives a vector of length 2.
        return (transform.rotation * Quaternion.Euler(addRot) * Vector3.forward) * forceRatio;
    }

    /// <summary>
    /// The speed becomes the force length, replacing the serialized forceRatio.
    /// </summary>
    public void Setup(float speed)
    {
        this.forceRatio = speed;
    }

    private void ComputeForceVect()
    {
        forceVect = ComputeForceVect(this.transform, additionalRotation, forceRatio);
    }

    void Start()
    {
        forceVectValid = false;
        ComponentsUtils.GetRequiredComponent<Collider>(this);
    }

    private void OnTriggerStay(Collider other)
    {
        var waterHandler = other.GetComponentInParent<WaterZoneHandler>();
        if (waterHandler)
        {
            // Sent on each physics step that the collider stays inside, together with this zone's
            // priority.
            waterHandler.SetWaterCurrent(ForceVect, torqueRatio, priority);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var waterHandler = other.GetComponentInParent<WaterZoneHandler>();
        if (waterHandler)
        {
            // Each push on enter is matched by a pop in OnTriggerExit.
            waterHandler.PushCollidingWater();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var waterHandler = other.GetComponentInParent<WaterZoneHandler>();
        if (waterHandler)
        {
            waterHandler.PopCollidingWater();
        }
    }

    private void OnDrawGizmos()
    {
        DrawCurrentGizmos(transform, additionalRotation, forceRatio);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        DrawCurrentGizmos(transform, additionalRotation, forceRatio);
        Gizmos.color = Color.white;
    }

    public static void DrawCurrentGizmos(Transform transform, Vector3 addRotation, float forceRatio)
    {
        var forceVect = ComputeForceVect(transform, addRotation, forceRatio);
        // Five rays are drawn, one unit apart along the current's horizontal perpendicular, from
        // -2 to 2. A current pointing straight up gives a zero perpendicular, so all five rays
        // overlap.
        var dir = Vector3.Cross(forceVect, Vector3.up).normalized;
        for (int i = -2; i <= 2; ++i)
        {
            Gizmos.DrawRay(transform.position + dir * i, forceVect);
        }
    }

    public void OnRelease()
    {
        forceVectValid = false;
    }

    public void OnReset()
    {
        forceVectValid = false;
    }
}
