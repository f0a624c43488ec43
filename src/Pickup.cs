/*
 * Collectible that reacts to its first trigger contact with an enabled PickupScorer among the
 * other collider's parents. It reports itself, disables its collider, then shrinks while moving
 * toward the scorer's target before returning itself to the pool. Its active state is simply
 * whether its collider is enabled.
 */
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickup : MonoBehaviour, PooledObjectListener {
    [Tooltip("Rewards given when pickip this object")]
    public string rewardsId;

    [SerializeField]
    float pickanimDuration;

    [SerializeField] public FX pickupFX;

    private bool picked;

    void Awake()
    {
        picked = false;
    }
    
    public bool IsActive()
    {
        return GetComponent<Collider>().enabled;
    }

    public void SetActive(bool active)
    {
        GetComponent<Collider>().enabled = active;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (picked) {
            return; //ignore multiple picks
        }

        var scorer = other.GetComponentInParent<PickupScorer>();
        if(scorer != null && scorer.enabled)
        {
            picked = true;
            scorer.OnPickup(this);

            SetActive(false);
            StartCoroutine(PickAnim(scorer.target));
        }
    }

    IEnumerator PickAnim(Transform target)
    {
        var duration = pickanimDuration;
        var initialPos = transform.position;

        while (duration>0.0f)
        {
            duration -= Time.deltaTime;
            // t climbs from 0 toward 1 as the time left runs out: with 0.5 s total and 0.2 s left,
            // t is 0.6 and the scale 0.4. Lerp clamps t on the last step.
            var t = 1.0f - duration / pickanimDuration;

            var scale = Mathf.Lerp(1.0f,0.0f,t);
            transform.localScale = new Vector3(scale, scale, scale);
            transform.position = Vector3.Lerp(initialPos, target.transform.position, t);
            yield return new WaitForEndOfFrame();
        }

        PoolsManager.ReleaseObject(gameObject);
        yield return null;
    }

    #region pooling
    /// <summary>
    /// Both pool callbacks clear the picked flag and re-enable the collider so a reused pickup can
    /// be collected again.
    /// </summary>
    public void OnRelease()
    {
        picked = false;
        SetActive(true);
    }

    public void OnReset()
    {
        picked = false;
        SetActive(true);
    }
    #endregion
}
