/*
 * Physics tuning for the kayak, with separate values in water and in the air, and a flag set for
 * the paddle side.
 */
using System;
using UnityEngine;

/// <summary>
/// These are flags, so LEFT | RIGHT (value 3) means both sides.
/// </summary>
[Flags]
public enum PaddleSide
{
    LEFT = 1,
    RIGHT = 2
}

public class KayakConfig : ScriptableObject
{
    public KayakZoneConfig waterConfig;
    public KayakZoneConfig airConfig;
}

[Serializable]
public class KayakZoneConfig
{
    public float currentForce;
    public float alignToCurrentTorque;
    public float alignToHorizontalTorque;
    public float constantForwardForce;
    public float paddleStartTorque;
    public float paddleStayTorque;
    public float linearDrag;
    public float angularDrag;
}
