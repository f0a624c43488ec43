/*
 * Empty marker component with no behaviour of its own.
 */
using Common;
using UnityEngine;

public class LevelDesignObject : MonoBehaviour
{
}
