using UnityEngine;

public class WaterZoneHandler : MonoBehaviour
{
    int collidingWaterCount;

    // current collected during the physics step (highest priority wins)
    bool stepHasCurrent;
    int stepPriority;
    Vector3 stepForce;
    float stepTorqueRatio;

    public bool IsInWater { get { return collidingWaterCount > 0; } }

    // current of the previous physics step: zero when no zone set one
    public Vector3 CurrentForce { get; private set; }
    public float TorqueRatio { get; private set; }

    private void FixedUpdate()
    {
        // runs before this step's OnTriggerStay calls: publish the last step's winner and start a new step
        CurrentForce = stepHasCurrent ? stepForce : Vector3.zero;
        TorqueRatio = stepHasCurrent ? stepTorqueRatio : 0;
        stepHasCurrent = false;
    }

    public void SetWaterCurrent(Vector3 force, float torqueRatio, int priority)
    {
        if (!stepHasCurrent || priority > stepPriority)
        {
            stepHasCurrent = true;
            stepPriority = priority;
            stepForce = force;
            stepTorqueRatio = torqueRatio;
        }
    }

    public void PushCollidingWater()
    {
        collidingWaterCount++;
    }

    public void PopCollidingWater()
    {
        if (collidingWaterCount > 0)
        {
            collidingWaterCount--;
        }
    }

    public void Reset()
    {
        collidingWaterCount = 0;
        stepHasCurrent = false;
        CurrentForce = Vector3.zero;
        TorqueRatio = 0;
    }
}
