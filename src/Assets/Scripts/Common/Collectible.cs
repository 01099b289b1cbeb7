using UnityEngine;

/// <summary>
/// A bonus of the level: the Wobo collects it by touching it.
/// </summary>
public class Collectible : GameBaseBehaviour
{
    protected override void Awake()
    {
        base.Awake();

        Collectibles.Register(this);
    }

    void OnDestroy()
    {
        Collectibles.Unregister(this);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<Wobo>() == null)
        {
            return;
        }

        CurrentLevelState.Instance.SetCollected(name);
        gameObject.SetActive(false);
    }
}
