/*
 * Undoes an X mirror inherited from parent objects. At the end of the frame in which the object is
 * enabled, or reset while active, a negative world X scale causes the local X scale to be negated,
 * so the object shows unmirrored.
 */
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OddNegativeScaleAvoider : MonoBehaviour, PooledObjectListener{

    /// <summary>
    /// Set when a reset happens while the object is inactive; OnEnable clears it and runs the
    /// correction itself.
    /// </summary>
    bool avoidOddNegativeScalingOnActivate;

    private void AvoidOddNegativeScaling()
    {
        if (transform.lossyScale.x < 0)
        {
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }
    }

    IEnumerator AvoidOddNegativeScalingOnNextFrame()
    {
        yield return new WaitForEndOfFrame();
        AvoidOddNegativeScaling();
        yield return null;
    }

    public void OnRelease()
    {
        avoidOddNegativeScalingOnActivate = false;
    }

    public void OnReset()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(AvoidOddNegativeScalingOnNextFrame());
        }
        else
        {
            avoidOddNegativeScalingOnActivate = true;
        }
    }

    public void OnEnable()
    {
        avoidOddNegativeScalingOnActivate = false;

        StartCoroutine(AvoidOddNegativeScalingOnNextFrame());
    }
}
