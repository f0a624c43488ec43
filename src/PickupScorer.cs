/*
 * Scores a pickup through Scorer using the pickup's own rewardsId. When rewards come back, it
 * raises onPickup, which PickupInRowScorer listens to, and plays the pickup's FX.
 */
using Common;
using UnityEngine;
using UnityEngine.Events;

public class PickupScorer : MonoBehaviour
{
    [System.Serializable]
    public class PickupEvent : UnityEvent<Pickup, PickupScorer, CoreGameTUList> { }

    [SerializeField]
    public Transform target;

    [SerializeField]
    private SFX pickupDefaultSFX;

    Scorer scorer;

    public PickupEvent onPickup;

    void Start()
    {
        this.GetRequiredComponent<Scorer>(ref scorer);
    }

    public void OnPickup(Pickup pickup)
    {
        if (!enabled) { return; }

        var rewards = scorer.Score(pickup.rewardsId);
        if (rewards != null)
        {
            onPickup.Invoke(pickup, this, rewards);
            var fxInstance = pickup.pickupFX.PlayInstance(transform);

            if (rewards.content.Count > 0 && rewards.content[0].type == CoreGameTUType.COMBO)
            {
                // Applies only when the first reward is a combo: pitch rises by half the combo
                // ratio, so a ratio of 1 plays at 1.5.
                float pitchRatio = scorer.GetComboRatio() * 0.5f;
                fxInstance.SfxInstance.audioSource.pitch = 1 + pitchRatio;
            }
        }
    }
}
