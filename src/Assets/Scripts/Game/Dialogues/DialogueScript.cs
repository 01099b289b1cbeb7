using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Dialogues
{
    public enum SpeakerName
    {
        Overseer,
        Wobo,
        ImprisonedWobo,
        OverseerTerminal1,
        OverseerTerminal2,
        Catcher,
        OverseerBoss
    }

    /// <summary>
    /// A speaker of the level and the display its lines appear on.
    /// </summary>
    [Serializable]
    public class DialogueSpeaker
    {
        public SpeakerName Speaker;
        public DialogueDisplay Display;
    }

    [Serializable]
    public class DialogueLine
    {
        public SpeakerName Speaker;

        /// <summary>
        /// The line's text or its Language key; "*" breaks the line.
        /// </summary>
        public string DialogueLineText;
        public float DialogueLineTimeout = 3f;

        public string DialogueLineTextLocalized
        {
            get { return Language.Get(DialogueLineText); }
        }
    }

    /// <summary>
    /// A conversation, as set up in the level.
    /// </summary>
    [Serializable]
    public class DialogueScript
    {
        public string DialogueName;
        public bool IsEnabled = true;
        public bool UseCinematics;
        public bool CanBeSkipped;
        public bool CameraObjectFocus;
        public GameObject CameraObjectTarget;
        public Vector3 CameraObjectFocusOffset;
        public bool CameraCharacterFocus;
        public List<Vector3> CameraCharacterFocusOffsets = new List<Vector3>();
        public bool UnfocusCameraOnEnd;
        public Triggerable PostDialogueTrigger;
        public int PostDialogueTriggerState;
        public List<DialogueLine> Lines = new List<DialogueLine>();
    }
}
