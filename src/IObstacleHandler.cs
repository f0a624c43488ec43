/*
 * Base for components that react when an Obstacle collides with their collider.
 */
using UnityEngine;

public abstract class IObstacleHandler : MonoBehaviour
{
    public abstract void OnCollideObstacle(Obstacle obstacle);
}
