/*
 * Tags an object as water ground; it has no behaviour of its own.
 */
using UnityEngine;

public class WaterGround : MonoBehaviour
{
}
