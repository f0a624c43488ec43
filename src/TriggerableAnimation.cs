/*
 * Plays the Animator's "Trigger" once, when an object carrying an enabled Trigger component
 * touches this trigger collider, and then disables the collider. OnReset re-arms it when the
 * object is reused from the pool.
 */
using UnityEngine;
using Common;

public class TriggerableAnimation : MonoBehaviour, PooledObjectListener
{
    private Animator animator;
    private bool triggered = false;

    // Start is called before the first frame update
    void Start()
    {
        animator = ComponentsUtils.GetRequiredComponent<Animator>(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!triggered)
        {
            Trigger trigger = other.GetComponentInParent<Trigger>();
            if (trigger != null && trigger.enabled)
            {
                animator.SetTrigger("Trigger");
                triggered = true;
                // Disabling the collider stops further trigger callbacks until OnReset enables it
                // again.
                GetComponent<Collider>().enabled = false;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Stay repeats the check, so a Trigger enabled while already inside the collider still
        // fires.
        OnTriggerEnter(other);
    }

    public void OnRelease()
    {
    }

    public void OnReset()
    {
        triggered = false;
        GetComponent<Collider>().enabled = true;
    }
}
