/*
 * Forwards collision exits to a NearbyObstacleScorer, passing the first contact point from the
 * latest stay callback as the exit position.
 */
using UnityEngine;

public class NearbyTrigger : MonoBehaviour
{
    public NearbyObstacleScorer scorer;

    public Vector3 lastContactPoint;


    void OnCollisionStay(Collision collision)
    {
        if(collision.contacts.Length > 0)
        {
            this.lastContactPoint = collision.contacts[0].point;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (scorer != null)
        {
            this.scorer.OnExitObstacle(collision.collider, lastContactPoint);
        }
    }
}
