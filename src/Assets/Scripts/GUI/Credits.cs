/*
 * Moves its object up from where it was when Play was called, at Speed units per second, until it
 * has moved Distance units, then puts it back and deactivates it.
 */
using UnityEngine;

namespace Assets.Scripts.GUI
{
    public enum CreditsState
    {
        Stopped,
        Rolling
    }

    /// <summary>
    /// Rolls the credits' text up until it has passed, then hides.
    /// </summary>
    public class Credits : GameBaseBehaviour
    {
        public float Speed = 100f;
        public float Distance = 1500f;

        private CreditsState _state = CreditsState.Stopped;
        private Vector3 _startPosition;
        private float _rolled;

        public CreditsState GetState()
        {
            return _state;
        }

        public void Play()
        {
            _startPosition = CachedTransform.localPosition;
            _rolled = 0f;
            _state = CreditsState.Rolling;
        }

        void Update()
        {
            if (_state != CreditsState.Rolling)
            {
                return;
            }

            // With the default values, 100 units per second over 1500 units, a roll lasts 15
            // seconds.
            _rolled += Speed * Time.deltaTime;
            CachedTransform.localPosition = _startPosition + Vector3.up * _rolled;

            if (_rolled >= Distance)
            {
                _state = CreditsState.Stopped;
                // Putting it back at its start lets the next Play begin from the same place.
                CachedTransform.localPosition = _startPosition;
                gameObject.SetActive(false);
            }
        }
    }
}
