/*
 * Rewards pickup streaks. It listens to PickupScorer.onPickup, counts pickups that each arrive
 * within maxDelay seconds of the previous one, and scores rewardsId on every multiple of
 * rowCountToScore.
 */
using Common;
using UnityEngine;
using UnityEngine.Events;

public class PickupInRowScorer : MonoBehaviour
{
    public int rowCountToScore;

    public float maxDelay;

    public string rewardsId;

    public PickupScorer pickupScorer;

    public SFX scoreSFX;

    [System.Serializable]
    public class PickupInRowEvent : UnityEngine.Events.UnityEvent<PickupInRowScorer, CoreGameTUList, int> { }

    public PickupInRowEvent onScore;

    private Scorer scorer;

    float lastPickupTime;
    int currentRowCount;

    void Start()
    {
        this.GetRequiredComponent<Scorer>(ref scorer);

        pickupScorer.onPickup.AddListener(OnPickup);

        lastPickupTime = 0;
        currentRowCount = 0;
    }

    public void OnPickup(Pickup pickup, PickupScorer scorer, CoreGameTUList reward)
    {
        float delta = Time.time - lastPickupTime;

        if (delta > maxDelay)
        {
            currentRowCount = 1;
        }
        else
	    {
            currentRowCount++;
        }

        // With 3 to score, a streak scores at its 3rd, 6th and 9th pickups. A gap over maxDelay
        // restarts the count at 1, and onScore receives the streak length.
        if (currentRowCount % rowCountToScore == 0)
        {
            Score(currentRowCount);
        }

        lastPickupTime = Time.time;
    }

    private void Score(int totalCount)
    {
        var rewards = scorer.Score(rewardsId);
        if (rewards != null)
        {
            onScore.Invoke(this, rewards, totalCount);
            scoreSFX.Play(transform);
        }
    }
}
