/*
 * Removes objects that enter its trigger. Catchers (CatcherAI or TaskableCatcher, resolved to the
 * object carrying that component) and objects carrying MovedByBelt are destroyed, or only
 * deactivated when onlyDisable is set. For catchers, CatcherDestroyed is raised afterwards.
 * Colliders without a rigidbody and objects with Wobo are ignored.
 */
using System;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils;
using UnityEngine;

public class DestroyOnTouch : GameBaseBehaviour
{
    public event EventHandler CatcherDestroyed;

    [SerializeField]
    private bool onlyDisable;

    private void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody == null)
        {
            return;
        }

        var go = other.attachedRigidbody.gameObject;

        if (go.GetComponent<Wobo>() != null)
        {
            return;
        }

        bool isCatcher = false;
        // check wheter it was normal CatcherAI or TaskableCatcher
        CatcherAI ca = go.GetComponentInParent<CatcherAI>();
        // Uses the object carrying the component rather than the one hit, so the whole catcher is
        // removed and not just the part that touched the trigger.
        if (ca != null)
        {
            go = ca.gameObject;
            isCatcher = true;
        }
        else
        {
            TaskableCatcher tc = go.GetComponentInParent<TaskableCatcher>();
            if (tc != null)
            {
                go = tc.gameObject;
                isCatcher = true;
            }
            else
            {
                MovedByBelt beltAffected = go.GetComponent<MovedByBelt>();
                if (beltAffected == null) return;
            }
        }

        if (onlyDisable)
        {
            go.SetActive(false);
        }
        else
        {
            GameObject.Destroy(go);
        }

        if (isCatcher)
        {
            OnCatcherDestroyed();
        }
    }

    protected void OnCatcherDestroyed()
    {
        if (CatcherDestroyed != null) CatcherDestroyed(this, null);
    }
}
