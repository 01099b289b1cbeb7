/*
 * Holds in _current the index of the target whose GUI this proxy opened, or -1 when none is open.
 * DoTrigger clears it so the search starts at index 0, while MoveToNextTarget resumes after the
 * open one and wraps around. The first available target found gets InvokeGUI with this proxy. A
 * HackingFinished from that same target dismisses its GUI if it still holds the captured input,
 * then clears _current.
 */
using Assets.Scripts.Events;
using Assets.Scripts.Game.Crane;
using UnityEngine;

namespace Assets.Scripts.Triggers
{
    /// <summary>
    /// Hacks its targets: triggering it opens the GUI of the first available one.
    /// </summary>
    public class TriggerableHackingProxy : Triggerable
    {
        public Hackable[] Targets;

        private int _current = -1;

        protected override void Awake()
        {
            base.Awake();

            EventManager.Register<HackingFinished>(OnHackingFinished);
        }

        void OnDestroy()
        {
            EventManager.Unregister<HackingFinished>(OnHackingFinished);
        }

        protected override bool DoTrigger(int triggerState, GameObject sender)
        {
            _current = -1;
            return OpenNextAvailable();
        }

        public void MoveToNextTarget()
        {
            OpenNextAvailable();
        }

        private bool OpenNextAvailable()
        {
            for (int i = 1; i <= Targets.Length; i++)
            {
                // With 3 targets and _current 1 the order is 2, 0, 1, so the open target is tried
                // last; from -1 it is 0, 1, 2. An empty array gives false.
                int index = (_current + i) % Targets.Length;
                if (Targets[index].IsAvailable())
                {
                    _current = index;
                    Targets[index].InvokeGUI(this);
                    return true;
                }
            }

            return false;
        }

        private void OnHackingFinished(HackingFinished data)
        {
            if (_current < 0 || !ReferenceEquals(data.Sender, Targets[_current]))
            {
                return;
            }

            if (GameManager.Instance.GetCapturedInput(false) == Targets[_current])
            {
                Targets[_current].DismissGUI();
            }

            _current = -1;
        }
    }
}
