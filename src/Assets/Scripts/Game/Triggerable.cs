using UnityEngine;

/// <summary>
/// Something a trigger, a switch or a script can set to a state.
/// </summary>
public abstract class Triggerable : GameBaseBehaviour
{
    public const int TriggerState0 = 0;
    public const int TriggerState1 = 1;

    public int TriggerState { get; protected set; }

    public void Trigger(int triggerState, GameObject sender)
    {
        if (DoTrigger(triggerState, sender))
        {
            TriggerState = triggerState;
        }
    }

    /// <summary>
    /// Does what the state asks; true when the state was taken.
    /// </summary>
    protected abstract bool DoTrigger(int triggerState, GameObject sender);
}
