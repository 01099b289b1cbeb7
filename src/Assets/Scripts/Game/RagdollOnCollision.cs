using UnityEngine;

/// <summary>
/// While enabled, a Wobo that enters its trigger dies.
/// </summary>
public class RagdollOnCollision : GameBaseBehaviour
{
    public bool IsEnabled;

    void OnTriggerEnter(Collider other)
    {
        if (!IsEnabled)
        {
            return;
        }

        var wobo = other.GetComponentInParent<Wobo>();
        if (wobo != null)
        {
            wobo.Die();
        }
    }
}
