/*
 * Drives a hackable crane. When the hacking proxy invokes its GUI, it captures input, shows an
 * action button, switches on its child ActiveObjects and can turn on a cinematics camera. A button
 * click or the Action control releases the crate: this dismisses the GUI and starts a state
 * machine in Update. The feet then rotate from 0 to 90 degrees over ReleaseTime, and after
 * WaitAfterReleaseTime the crane fires HackingFinished. The state, timer and GUI flag are
 * serialized, so OnDeserialized can restore the button, the active objects and the feet pose.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Helpers.CameraHelpers;
using Assets.Scripts.Triggers;
using UnityEngine;

namespace Assets.Scripts.Game.Crane
{
    public class Crane : Hackable
    {
        /// <summary>
        /// Collected once in Awake and switched as a group by TurnOn and TurnOff, which both skip
        /// null entries.
        /// </summary>
        private ActiveObject[] activeObjects;
        private GUIButtonObject _btnAction;

        [SerializeThis]
        [SerializeField]
        private bool IsAvailableForControl = true;

        /// <summary>
        /// Only moves forward: Ready, Releasing, Released, Finished. Nothing in this class sets it
        /// back to Ready, so a crane releases its crate at most once.
        /// </summary>
        [SerializeThis]
        protected CraneState state;
        [SerializeThis]
        protected float time;
        [SerializeThis]
        protected bool guiDisplayed;
        /// <summary>
        /// When set, InvokeGUI and DismissGUI also toggle the CinematicsCamera under the active
        /// camera and register or unregister the cinematic-cancel handler.
        /// </summary>
        [SerializeField] protected bool cinematics;
        private TriggerableHackingProxy _hackingProxy;

        protected enum CraneState
        {
            Ready,
            Releasing,
            Released,
            Finished
        };

        /// <summary>
        /// Filled in Awake from child transforms whose names contain FootRight or FootLeft.
        /// RotateFeet turns the two sides in opposite directions.
        /// </summary>
        private readonly List<Transform> _feetRight = new List<Transform>(4);
        private readonly List<Transform> _feetLeft = new List<Transform>(4);
        private const float ReleaseTime = .15f;
        private const float WaitAfterReleaseTime = 4f;

        protected override void Awake()
        {
            base.Awake();

            cancelByClick = false;

            _btnAction = FindChildRecursive(CachedTransform, "GUIButtonAction").gameObject.GetComponent<GUIButtonObject>();
            _btnAction.OnClicked += _btnAction_OnClicked;

            activeObjects = GetComponentsInChildren<ActiveObject>();

            foreach (var t in GetComponentsInChildren<Transform>())
            {
                if (t.gameObject.name.Contains("FootRight"))
                {
                    _feetRight.Add(t);
                }
                if (t.gameObject.name.Contains("FootLeft"))
                {
                    _feetLeft.Add(t);
                }
            }
        }

        private void Start()
        {
            // Skipped when loading a save, so that OnDeserialized rather than Start decides
            // whether the active objects are on.
            if (this.IsBeingDeserialized()) return;

            // Initialize
            TurnOff();
        }

        private void OnDeserialized()
        {
            // If the GUI was displayed when the game was serialized, we display it again.

            if(guiDisplayed)
            {
                _btnAction.gameObject.SetActive(true);
                TurnOn();
            }
            else
            {
                TurnOff();
            }

            // The feet rotation is not serialized, so it is rebuilt from state: a crane that had
            // already released shows its feet fully open at 90 degrees. A save taken while
            // Releasing resumes the animation from the serialized time in Update.
            if (state == CraneState.Released ||
                state == CraneState.Finished)
            {
                RotateFeet(90f);
            }
        }

        private void TurnOn()
        {
            for (int i = 0; i < activeObjects.Length; i++)
            {
                if (activeObjects[i] != null)
                {
                    activeObjects[i].TurnOn();
                }
            }
        }

        private void TurnOff()
        {
            for (int i = 0; i < activeObjects.Length; i++)
            {
                if (activeObjects[i] != null)
                {
                    activeObjects[i].TurnOff();
                }
            }
        }

        void CrateReleased()
        {
            DismissGUI();
            time = 0f;
            state = CraneState.Releasing;
        }

        void _btnAction_OnClicked(object sender, EventArgs e)
        {
            // Ignores clicks when control is disabled or the crate is already on its way, so the
            // release sequence cannot restart.
            if (!IsAvailable())
            {
                return;
            }

            CrateReleased();
        }

        public override bool IsAvailable()
        {
            return IsAvailableForControl && state == CraneState.Ready;
        }

        public override void InvokeGUI(TriggerableHackingProxy hackingProxy)
        {
            _hackingProxy = hackingProxy;

            // The proxy is stored even when the crane is no longer Ready, but only a Ready crane
            // captures input and shows its GUI.
            if (state != CraneState.Ready) return;

            GameManager.Instance.CaptureInput(this);

            _btnAction.gameObject.SetActive(true);
            TurnOn();
            guiDisplayed = true;

            if (cinematics)
            {
                var c = GameManager.Instance.ActiveCamera.GetComponentInChildren<CinematicsCamera>();
                if (c != null)
                {
                    c.TurnCinematicsOn();
                    EventManager.Register<CinematicCancelledEvent>(CinematicsCancelled);
                }

            }
        }

        void CinematicsCancelled(CinematicCancelledEvent data)
        {
            TurnOff();
            EventManager.FireEvent(new HackingFinished(this));
        }

        void SwitchTarget(object o, EventArgs eventArgs)
        {
            DismissGUI();

            _hackingProxy.MoveToNextTarget();
        }

        void HandleInput()
        {
            // Only reacts while this crane holds the captured input, so the Action control is not
            // handled here when another object has captured it.
            if(GameManager.Instance.GetCapturedInput(false) != this)
                return;

            if (state == CraneState.Ready)
            {
                if (GameManager.Instance.Controls.Action())
                {
                    CrateReleased();
                }
            }
        }

        void RotateFeet(float angle)
        {
            for (int i = 0; i < _feetLeft.Count; i++)
            {
                _feetLeft[i].localRotation = Quaternion.Euler(0, angle, 0);
            }
            for (int i = 0; i < _feetRight.Count; i++)
            {
                _feetRight[i].localRotation = Quaternion.Euler(0, -angle, 0);
            }
        }

        void Update()
        {
            switch (state)
            {
                case CraneState.Ready:
                    if (guiDisplayed)
                    {
                        HandleInput();
                    }
                    break;

                case CraneState.Releasing:
                    time += Time.deltaTime;
                    // For example, with ReleaseTime at 0.15 s and time at 0.075 s, SmoothStep(0,
                    // 90, 0.5) gives 45 degrees. Once time reaches 0.15 s, the feet are set to
                    // exactly 90 degrees and the timer resets for the Released wait.
                    float val = 0f;
                    if (time >= ReleaseTime)
                    {
                        state = CraneState.Released;
                        time = 0f;
                        val = 90f;
                    }
                    else
                    {
                        val = Mathf.SmoothStep(0f, 90f, time / ReleaseTime);
                    }
                    RotateFeet(val);
                    break;

                case CraneState.Released:
                    time += Time.deltaTime;
                    // After 4 seconds in Released the crane becomes Finished and tells listeners
                    // the hack is over. Finished then ignores every later update.
                    if (time >= WaitAfterReleaseTime)
                    {
                        state = CraneState.Finished;
                        EventManager.FireEvent(new HackingFinished(this));
                    }
                    break;

                case CraneState.Finished:
                    break;
            }
        }

        public override void DismissGUI()
        {
            // Mirrors InvokeGUI: it releases input, hides the button, turns off the active objects
            // and clears guiDisplayed, so a later save no longer restores the GUI.
            GameManager.Instance.ReleaseInput();

            _btnAction.gameObject.SetActive(false);
            TurnOff();
            guiDisplayed = false;

            if (cinematics)
            {
                var c = GameManager.Instance.ActiveCamera.GetComponentInChildren<CinematicsCamera>();
                if (c != null)
                {
                    c.TurnCinematicsOff();
                    EventManager.Unregister<CinematicCancelledEvent>(CinematicsCancelled);
                }
            }
        }
    }
}
