/*
 * Counts scaled time after KillWobo is called and, once Delay has passed, kills the active Wobo a
 * single time.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Kills the active Wobo a moment after KillWobo is called.
    /// </summary>
    public class KillWoboWithDelay : GameBaseBehaviour
    {
        public enum State
        {
            Waiting,
            Killing,
            Done
        }

        public float Delay = 1f;

        protected State state = State.Waiting;
        private float _time;

        public void KillWobo()
        {
            // A second call restarts the wait, even after Done.
            state = State.Killing;
            _time = 0f;
        }

        protected void Update()
        {
            if (state != State.Killing)
            {
                return;
            }

            _time += Time.deltaTime;
            if (_time >= Delay)
            {
                // Set before Die so that later frames skip the kill.
                state = State.Done;
                GameManager.Instance.ActiveWobo.Die();
            }
        }
    }
}
