/*
 * Plays scripted dialogues when triggered. Awake instantiates one prefab with an AudioSource for
 * each configured speaker. DoTrigger then runs the script at the trigger-state index as a
 * coroutine, and StartDialogue walks its lines: it moves the camera, plays the speaker's audio and
 * shows each line for its timeout. A CinematicCancelledEvent ends a running dialogue early by
 * stopping the coroutine, the audio and the displays, and by restoring the camera and controls.
 * _cancellable, _lastDialogueID and _lastDialogue connect the running coroutine to that cancel
 * path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Events;
using UnityEngine;

namespace Assets.Scripts.Game.Dialogues
{
    public class DialogueDirector : Triggerable
    {
        public List<DialogueSpeaker> Speakers = new List<DialogueSpeaker>();
        /// <summary>
        /// Filled once in Awake and looked up by line speaker in StartDialogue, so every speaker
        /// used in a script must appear in Speakers.
        /// </summary>
        private readonly Dictionary<SpeakerName, AudioSource> _speakersAudioSources = new Dictionary<SpeakerName, AudioSource>();

        /// <summary>
        /// Indexed directly by trigger state, so valid states run from 0 to Scripts.Length - 1.
        /// </summary>
        public DialogueScript[] Scripts;

        //in script there is a property for it, but it's changed during course of the game (instanced used)
        //scripts has to be something static and predefined 
        private Wobo.ControlFlags _controlFlagsStore;

        /// <summary>
        /// True only while StartDialogue is stepping through lines, so cancel events that arrive
        /// outside that window are ignored.
        /// </summary>
        private bool _cancellable;
        /// <summary>
        /// Identify the most recently started dialogue, so the cancel handler can stop its
        /// coroutine and find the displays to close.
        /// </summary>
        private int _lastDialogueID;
        private IEnumerator _lastDialogue;

        protected override void Awake()
        {
            base.Awake();

            // Paired with the Unregister call in OnDestroy, so the handler no longer runs after
            // this object is destroyed.
            EventManager.Register< CinematicCancelledEvent >( CinematicCancelled );
            foreach (var speaker in Speakers)
            {
                // Several speakers share the Overseer prefab, but each one still gets its own
                // instance and AudioSource. An unhandled speaker value throws.
                string path = "";
                switch (speaker.Speaker)
                {
                    case SpeakerName.Overseer:
                        path = "OverseerDialogueTextDisplayed";
                        break;
                    case SpeakerName.Wobo:
                        path = "WoboDialogueTextDisplayed";
                        break;
                    case SpeakerName.ImprisonedWobo:
                        path = "ImprisonedDialogueTextDisplayed";
                        break;
                    case SpeakerName.OverseerTerminal1:
                        path = "OverseerDialogueTextDisplayed";
                        break;
                    case SpeakerName.OverseerTerminal2:
                        path = "OverseerDialogueTextDisplayed";
                        break;
                    case SpeakerName.Catcher:
                        path = "OverseerDialogueTextDisplayed";
                        break;
                    case SpeakerName.OverseerBoss:
                        path = "OverseerDialogueTextDisplayed";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                UnityEngine.Object prefab = Resources.Load(path);
                GameObject dialogueObject = Instantiate(prefab) as GameObject;
                // Dictionary.Add throws if the same speaker is listed twice in Speakers.
                _speakersAudioSources.Add(speaker.Speaker, dialogueObject.GetComponent<AudioSource>());
            }
        }

        protected void OnDestroy()
        {
            EventManager.Unregister< CinematicCancelledEvent >( CinematicCancelled );
        }

        void CinematicCancelled( CinematicCancelledEvent data )
        {
            if ( !_cancellable )
            {
                return;
            }

            foreach ( var kvp in _speakersAudioSources )
            {
                kvp.Value.Stop();
            }

            _cancellable = false;

            // Stopping the stored enumerator halts the line loop, so no further line is shown
            // after the cancel.
            StopCoroutine( _lastDialogue );

            var dialogue = Scripts[ _lastDialogueID ];
            // Closes the display of every speaker in the script, not only the one currently
            // talking.
            foreach ( var line in dialogue.Lines )
            {
                for ( int i = 0; i < Speakers.Count; i++ )
                {
                    if ( Speakers[i].Speaker == line.Speaker )
                    {
                        Speakers[ i ].Display.Close();
                    }
                }
            }

            if ( dialogue.UnfocusCameraOnEnd )
            {
                if ( dialogue.CameraCharacterFocus || dialogue.CameraObjectFocus )
                {
                    GameManager.Instance.UnfocusCamera();
                }
            }

            // Unlike the normal end of StartDialogue, controls are restored here whether or not
            // the script used cinematics.
            GameManager.Instance.ActiveWobo.Controllable = _controlFlagsStore;

            if ( dialogue.PostDialogueTrigger != null )
            {
                StartCoroutine( PostDialogueAction( dialogue ) );
            }
        }

        private IEnumerator PostDialogueAction( DialogueScript dialogue )
        {
            // A cancelled dialogue fires its post trigger after this half-second wait, whereas a
            // completed one fires it immediately.
            yield return new WaitForSeconds( 0.5f );

            dialogue.PostDialogueTrigger.Trigger( dialogue.PostDialogueTriggerState, null );

            yield return null;
        }

        protected override bool DoTrigger( int triggerState, GameObject sender )
        {
            var script = Scripts[ triggerState ];
            if ( script.IsEnabled )
            {
                // If a cinematic dialogue is still running, it is torn down first, and the cancel
                // handler stops its coroutine before the new one starts.
                if ( _cancellable && Scripts[ _lastDialogueID ].UseCinematics )
                {
                    GameManager.Instance.ActiveCamera.gameObject.GetComponentInChildren< CinematicsCamera >().TurnCinematicsOff();
                    CinematicCancelled( null );
                }
                _lastDialogueID = triggerState;
                _lastDialogue = StartDialogue( triggerState );
                StartCoroutine( _lastDialogue );
            }
            // Reports success even when the script is disabled and nothing was started.
            return true;
        }

        private IEnumerator StartDialogue( int triggerState )
        {
            Debug.Log( "Starting Dialogue: " + Scripts[ triggerState ].DialogueName );

            // Saved before any change, so the value restored later is the state from before the
            // dialogue.
            _controlFlagsStore = GameManager.Instance.ActiveWobo.Controllable;


            var dialogue = Scripts[ triggerState ];

            if ( dialogue.UseCinematics )
            {
                GameManager.Instance.ActiveWobo.Controllable = Wobo.ControlFlags.None;
            }

            CinematicsCamera cinematicsCamera = null;

            if ( dialogue.UseCinematics )
            {
                cinematicsCamera = GameManager.Instance.ActiveCamera.gameObject.GetComponentInChildren< CinematicsCamera >();
                cinematicsCamera.TurnCinematicsOn( dialogue.CanBeSkipped );
            }

            if ( dialogue.CameraObjectFocus )
            {
                GameManager.Instance.FocusCamera( dialogue.CameraObjectTarget.gameObject, float.MaxValue, 8f, dialogue.CameraObjectFocusOffset );
            }

            // Cancelling becomes possible only after the cinematics and object focus have been set
            // up.
            _cancellable = true;

            for ( int i = 0; i < dialogue.Lines.Count; ++i )
            {
                var line = dialogue.Lines[ i ];
                DialogueDisplay display = null;

                // If several Speakers entries share the speaker, the last one's display is used.
                for ( int j = 0; j < Speakers.Count; j++ )
                {
                    if ( Speakers[j].Speaker == line.Speaker )
                    {
                        display = Speakers[ j ].Display;
                    }
                }

                if ( dialogue.CameraCharacterFocus )
                {
                    Vector3 tmpOffset = Vector3.zero;

                    if ( i < dialogue.CameraCharacterFocusOffsets.Count )
                    {
                        tmpOffset = dialogue.CameraCharacterFocusOffsets[ i ];
                    }

                    GameManager.Instance.FocusCamera( display, float.MaxValue, 8f, tmpOffset );
                }

                if (i == 0 || dialogue.Lines[i].Speaker != dialogue.Lines[i - 1].Speaker)
                {
                    _speakersAudioSources[line.Speaker].Play();
                    Debug.Log("Starting");
                }
                display.ShowLine( line.DialogueLineTextLocalized, line.DialogueLineTimeout, _speakersAudioSources[line.Speaker]);
                yield return new WaitForSeconds( line.DialogueLineTimeout );
                if (i == dialogue.Lines.Count-1 || dialogue.Lines[i].Speaker != dialogue.Lines[i + 1].Speaker)
                {
                    _speakersAudioSources[line.Speaker].Stop();
                    Debug.Log("Stopping");
                }
                display.Close();
            }

            // Cleared before teardown, so a cancel event arriving now does not repeat the cleanup.
            _cancellable = false;

            if ( dialogue.UnfocusCameraOnEnd )
            {
                if ( dialogue.CameraCharacterFocus || dialogue.CameraObjectFocus )
                {
                    GameManager.Instance.UnfocusCamera();
                }
            }

            if ( dialogue.UseCinematics && cinematicsCamera != null )
            {
                cinematicsCamera.TurnCinematicsOff();
            }

            if ( dialogue.UseCinematics )
            {
                // On normal completion, controls are restored only for cinematic scripts, the same
                // scripts that cleared them.
                GameManager.Instance.ActiveWobo.Controllable = _controlFlagsStore;
            }

            if ( dialogue.PostDialogueTrigger != null )
            {
                dialogue.PostDialogueTrigger.Trigger( dialogue.PostDialogueTriggerState, null );
            }

            Debug.Log( "Ending Dialogue: " + Scripts[ triggerState ].DialogueName );

            yield return null;
        }

    }
}
