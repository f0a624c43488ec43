/*
 * Obstacle handler that forwards hits to the nearby scorer and plays the hit effect at the scorer
 * only when HitObstacle returns true.
 */
using Common;
using UnityEngine;

public class ObstacleSkipNearby : IObstacleHandler
{
    public NearbyObstacleScorer nearbyScoer;
    public SFX hitSFX;
    public FX hitFX;

    public override void OnCollideObstacle(Obstacle obstacle)
    {
        if (nearbyScoer != null && nearbyScoer.HitObstacle(obstacle))
        {
            hitFX.PlayInstance(nearbyScoer.transform);
        }
    }
}
