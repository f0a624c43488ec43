/*
 * On a physics collision, hands this obstacle to the IObstacleHandler found on the other
 * collider's own GameObject, if there is one.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public bool scoreNear = true;

    void OnCollisionEnter(Collision collision)
    {
        var obstacleHandler = collision.collider.GetComponent<IObstacleHandler>();

        if (obstacleHandler != null)
        {
            obstacleHandler.OnCollideObstacle(this);
        }
    }
}
