/*
 * Scores near misses. NearbyTrigger reports when a collider stops touching, and an Obstacle that
 * allows near scores is rewarded through Scorer, with FX placed toward where contact ended and
 * onScore raised. Hits go through HitObstacle, which resets the combo. Both paths share one
 * cooldown and one set of instance IDs, so each obstacle counts once, either as a near miss or as
 * a hit.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;

public class NearbyObstacleScorer : MonoBehaviour
{
    [SerializeField]
    float minDeltaTime;

    [SerializeField]
    [Tooltip("Rewards given when passing near the obstacle")]
    string rewardsId;

    [SerializeField]
    public FX scoreFX;

    [SerializeField]
    float scoreFXDist;

    [System.Serializable]
    public class NearScoreEvent : UnityEngine.Events.UnityEvent<NearbyObstacleScorer, Obstacle, CoreGameTUList, Vector3> { }

    public NearScoreEvent onScore;
    public NearScoreEvent onHitObstacle;

    public int ScoredCount { get; private set; }

    HashSet<int> scoredObjects;

    [SerializeField]
    private Scorer scorer;

    /// <summary>
    /// -1 lets the first exit pass the cooldown as soon as game time reaches minDeltaTime - 1.
    /// </summary>
    float lastScoreTime = -1;

    void Start()
    {
        scoredObjects = new HashSet<int>();

        this.GetRequiredComponent<Scorer>(ref scorer);
        ScoredCount = 0;
        lastScoreTime = -1;
    }

    public Vector3 SetFxWorlPosition(Transform fx, Vector3 exitPos)
    { 
        // Places the FX scoreFXDist from this object toward the exit point, facing away from this
        // object.
        Vector3 dir = exitPos - transform.position;
        dir.Normalize();

        var newPos = transform.position + dir * scoreFXDist;
        fx.transform.position = newPos;
        fx.transform.rotation = Quaternion.LookRotation(dir);

        return newPos;
    }

    public void OnExitObstacle(Collider other, Vector3 collisionExitPos)
    {
        if(!enabled) { return; }

        float dt = Time.time - lastScoreTime;
        if (dt < minDeltaTime)
        {
            return;
        }

        var obstacle = other.GetComponent<Obstacle>();
        if(obstacle != null)
        {
            if (obstacle.scoreNear && !scoredObjects.Contains(obstacle.GetInstanceID()))
            {
                var rewards = scorer.Score(rewardsId);
                if (rewards != null)
                {
                    // The ID is stored only when rewards came back, so a refused score can be
                    // retried on a later exit.
                    scoredObjects.Add(obstacle.GetInstanceID());
                    var fx = scoreFX.PlayInstance(transform);
                    var pos = SetFxWorlPosition(fx.transform, collisionExitPos);
                    onScore.Invoke(this, obstacle, rewards, pos);
                    ++ScoredCount;

                    lastScoreTime = Time.time;
                }
            }
        }
    }

    public bool HitObstacle(Obstacle obstacle)
    {
        if (!enabled) { return false; }

        if(scorer.CanScore() &&
            !scoredObjects.Contains(obstacle.GetInstanceID())
            )
        {
            scorer.ResetCombo(true);
            scoredObjects.Add(obstacle.GetInstanceID());
            onHitObstacle.Invoke(this, obstacle, null, Vector3.zero);
            lastScoreTime = Time.time;

            return true;
        }

        return false;
    }
}
