/*
 * Scores inventory milestones. The first entry of the conditionId rewards gives an item type and a
 * step size, and each frame the held count divided by that step is compared with the last frame's
 * value, scoring rewardId once per step gained.
 */
using Common;
using UnityEngine;

public class InventoryScorer : MonoBehaviour
{
    [SerializeField]
    private string rewardId;

    [SerializeField]
    private string conditionId;

    [SerializeField]
    private SFX scoreFX;

    [SerializeField]
    private KayakController kayak;


    Scorer scorer;
    CoreGameTU condition;
    int lastIdx = -1;

    void Start() 
    {
        this.GetRequiredComponent<Scorer>(ref scorer);
        this.GetRequiredComponent<KayakController>(ref kayak);
        condition = scorer.GetRewards(conditionId).content[0];
    }

    public void Update()
    {
        if(this.kayak.PlayerState == null)
        {
            return;
        }

        // The sentinel makes the first frame with a player state a baseline, so items already held
        // score nothing.
        if(lastIdx == -1)
        {
            lastIdx = getCurrentIdx();
        }

        var thisIdx = getCurrentIdx();
        if(thisIdx > lastIdx)
        {
            for(int i = lastIdx; i < thisIdx; i++)
            {
                var r = scorer.Score(rewardId);
                if(r != null)
                {
                    scoreFX.Play(transform);
                }
            }
        }

        lastIdx = thisIdx;
        
    }

    int getCurrentIdx()
    {
        var count = kayak.PlayerState.inventory.GetCount(condition.type);
        // Integer division: with a step of 5, counts 9 and 16 give 1 and 3, so that frame scores
        // twice.
        var idx = count / condition.count;
        return idx;
    }
}
