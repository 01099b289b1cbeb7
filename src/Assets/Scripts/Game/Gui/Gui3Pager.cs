/*
 * Shows pager messages one at a time as text revealed over time. PagerMessage stores the first
 * message in _data and queues later ones. A Hidden pager then enters TurningIn, which shows it and
 * immediately enters Displayed, where FormatMessage starts a coroutine chosen by message type to
 * write the text. Each of those coroutines finishes by entering TurningOut, which hides the pager,
 * clears _data and the text, and dequeues the next message to begin the cycle again. _state, _data
 * and _messages carry SerializeThis, and OnDeserialized re-enters the saved state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Gui3
{
    public class Gui3Pager : GameBaseBehaviour
    {
        public enum PagerState
        {
            Hidden,
            Displayed,
            TurningIn,
            TurningOut
        }

        /// <summary>
        /// Default pause in seconds after each line or word is written.
        /// </summary>
        private const float ANIM_TIME = 0.1f;
        /// <summary>
        /// Number of lines the pager shows at once. Longer scripts scroll in WriteToPager, and
        /// objective messages are padded up to this many lines.
        /// </summary>
        private const int MAX_LINES = 4;

        public GameObject Pager;
        public Text Text;

        [SerializeThis]
        private PagerState _state;
        [SerializeThis]
        private PagerMessageEvent _data;
        [SerializeThis]
        private Queue<PagerMessageEvent> _messages;

        void Start()
        {
            EventManager.Register<UpdateGuiVisibilityEvent>(UpdateGuiVisibilityEventHandler);
            EventManager.Register<PagerMessageEvent>(PagerMessage);

            if (Text == null) Text = GetComponentInChildren<Text>();
            Text.text = string.Empty;

            // When IsBeingDeserialized is true, the initial Hidden state is skipped so that
            // OnDeserialized can restore the saved one. Text is still cleared above in either
            // case.
            if (this.IsBeingDeserialized())
                return;
            ChangeState(PagerState.Hidden);

            UpdateGuiVisibilityEventHandler(null);
        }

        void OnDestroy()
        {
            EventManager.Unregister<UpdateGuiVisibilityEvent>(UpdateGuiVisibilityEventHandler);
            EventManager.Unregister<PagerMessageEvent>(PagerMessage);
        }

        protected override void Awake()
        {
            base.Awake();

            // The queue is created in Awake, which runs before Start registers PagerMessage, so it
            // exists before any message is handled.
            _messages = new Queue<PagerMessageEvent>();
        }

        private void OnDeserialized()
        {
            // Re-entering the saved state reruns its entry action. A saved Displayed restarts the
            // current message's text from the beginning, and a saved TurningIn or TurningOut
            // starts its coroutine again.
            ChangeState(_state);
            UpdateGuiVisibilityEventHandler(null);
        }

        private void UpdateGuiVisibilityEventHandler(UpdateGuiVisibilityEvent data)
        {
            // TurningIn counts as shown because ChangeState calls this check right after setting
            // that state. SpeedRun mode keeps the pager visible even while Hidden, but the
            // blocking flags below still override it.
            var show = _state == PagerState.Displayed || _state == PagerState.TurningIn || GameState.GameMode == (int)eGameMode.SpeedRun;

            if (
                GameManager.Instance.CinematicsDisplayed ||
                GameManager.Instance.MenuDisplayed ||
                GameManager.Instance.LevelFinishedDisplayed ||
                !GameManager.Instance.AllowGUI)
            {
                show = false;
            }

            // Falls back to the first child when no Pager object was assigned.
            if (Pager == null) Pager = transform.GetChild(0).gameObject;
            Pager.gameObject.SetActive(show);
        }

        private void ChangeState(PagerState newState)
        {
            _state = newState;

            // StartCoroutine runs a coroutine up to its first yield before returning. So TurningIn
            // reaches Displayed, and TurningOut reaches Hidden and possibly the next TurningIn,
            // inside this same call.
            switch (newState)
            {
                case PagerState.Hidden:
                    UpdateGuiVisibilityEventHandler(null);
                    break;
                case PagerState.Displayed:
                    FormatMessage();
                    break;
                case PagerState.TurningIn:
                    UpdateGuiVisibilityEventHandler(null);
                    StartCoroutine(TurnIn());
                    break;
                case PagerState.TurningOut:
                    StartCoroutine(TurnOut());
                    break;
                default:
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        private void FormatMessage()
        {
            if (Text == null) Text = GetComponentInChildren<Text>();

            // Four cases write fixed line scripts through WriteToPager, and three reveal the
            // message word by word. An unknown type throws.
            switch (_data.MessageType)
            {
                case PagerMessageType.ObjectiveUpdate:
                    StartCoroutine(SetDataObjectiveUpdate());
                    break;
                case PagerMessageType.GameSaved:
                    StartCoroutine(SetDataGameSaved());
                    break;
                case PagerMessageType.WoblingSaved:
                    StartCoroutine(SetDataWoblingSaved());
                    break;
                case PagerMessageType.PuzzleSolved:
                    SetDataPuzzleSolved();
                    break;
                case PagerMessageType.EnemyDestroyed:
                    SetDataEnemyDestroyed();
                    break;
                case PagerMessageType.Other:
                    StartCoroutine(SetDataOther());
                    break;
                case PagerMessageType.Countdown:
                    StartCoroutine(SetDataCountdown());
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void PagerMessage(PagerMessageEvent data)
        {
            // Only a message arriving while nothing is current goes straight to _data. Later ones
            // wait in _messages until TurnOut dequeues them.
            if (_data == null)
                _data = data;
            else
            {
                // Rebuilding the queue keeps the other messages in order but drops every queued
                // countdown, so at most one countdown waits at a time. A countdown already in
                // _data keeps playing.
                if (data.MessageType == PagerMessageType.Countdown)
                {
                    // A new (or updated) countdown was received.
                    // Delete all stored countdowns.
                    var newQueue = new Queue<PagerMessageEvent>();
                    foreach (var message in _messages)
                        if (message.MessageType != PagerMessageType.Countdown) newQueue.Enqueue(message);

                    _messages = newQueue;
                }

                _messages.Enqueue(data);
            }

            // While a message is showing the state is not Hidden, so queued messages start only
            // from TurnOut.
            if (_state == PagerState.Hidden)
                ChangeState(PagerState.TurningIn);
        }

        #region Pager Messages

        private IEnumerator SetDataObjectiveUpdate()
        {
            var lines = new List<string>(20)
            {
                "WOBO CONSOLE INIT SEQUENCE",
                "C000 8E 00 70 START #UPLINK",
                "C003 86 13 INITA ",
                "C005 B7 80 ",
                "C00D 7E C0 F1 JMP SINGON",
                "******************************",
                "* OBJECTIVE UPDATED",
                "******************************"
            };

            // Padding '>>' lines go before the message. A two-line message gets two '>>' lines and
            // then its two lines, making 8 header, 4 message and 3 trailing lines, 15 in all.
            string[] text = _data.Message.Split('\n');
            for (int i = text.Length; i < MAX_LINES; i++)
                lines.Add(">>");
            
            for (int i = 0; i < text.Length; i++)
                lines.Add(text[i]);

            lines.Add("C019 24 FA ACC 500 #$0F");
            lines.Add("C034 39");
            lines.Add("C035 7E C0 CTRL RETURN OF CONTROL LOOP");


            var time = new List<float>();
            time.Add(0.3f);
            time.Add(ANIM_TIME);
            time.Add(ANIM_TIME);
            time.Add(ANIM_TIME);
            time.Add(ANIM_TIME);
            time.Add(ANIM_TIME);
            time.Add(ANIM_TIME);
            time.Add(1.5f);
            // time pairs with lines by index: eight header pauses, then max(message lines, 4) - 1
            // short pauses, then TimeOut, which lands on the last message line. For a two-line
            // message, TimeOut sits at index 11, and the list has 17 entries for 15 lines;
            // WriteToPager reads only the first 15.
            for (int i = 1; i < Math.Max(text.Length, MAX_LINES); i++)
                time.Add(ANIM_TIME);

            time.Add(_data.TimeOut);
            time.Add(ANIM_TIME);
            time.Add(0.2f);
            time.Add(ANIM_TIME);
            time.Add(0.2f);
            time.Add(ANIM_TIME);

            yield return StartCoroutine(WriteToPager(lines.ToArray(), time.ToArray()));
        }

        private IEnumerator SetDataGameSaved()
        {
            // Clears the text and waits one ANIM_TIME. It then appends each space-separated word
            // plus a space, one per ANIM_TIME, holds the text for TimeOut and turns out.
            Text.text = string.Empty;
            yield return new WaitForSeconds(ANIM_TIME);
            var words = _data.Message.Split(' ');
            foreach (var word in words)
            {
                Text.text += word + " ";
                yield return new WaitForSeconds(ANIM_TIME);
            }

            yield return new WaitForSeconds(_data.TimeOut);
            ChangeState(PagerState.TurningOut);
        }

        private IEnumerator SetDataWoblingSaved()
        {
            string[] lines = { "WOBO CONSOLE INIT SEQUENCE",
                                "C000 8E 00 70 START #UPLINK",
                                "C003 86 13 INITA ",
                                "C005 B7 80 ",
                                "C00D 7E C0 F1 JMP SINGON",
                                "******************************",
                                "* WOBLING ESC SEQUENCE RUNNING",
                                "* AWARDING +500 SCORE",
                                "******************************",
                                "C019 24 FA ACC 500 #$0F",
                                "C034 39",
                                "C035 7E C0 CTRL RETURN OF CONTROL LOOP"};
            // Each pause follows the line with the same index, so the 5 second hold comes after
            // the closing divider. The two entries past the twelfth line are not read.
            float[] times = { ANIM_TIME,  // WOBO...
                            0.2f, // C000:
                            ANIM_TIME, // C003:
                            0.2f, // C005:
                            ANIM_TIME, // C00D:
                            0.2f, // Dividers
                            ANIM_TIME, // ESC
                            ANIM_TIME,  // AWARDING
                            5f, // Dividers
                            ANIM_TIME, // C019:
                            0.2f, // C034:
                            ANIM_TIME, // C035:
                            0.2f,
                            ANIM_TIME };

            yield return StartCoroutine(WriteToPager(lines, times));
        }

        private void SetDataPuzzleSolved()
        {
            string[] lines = { "WOBO CONSOLE INIT SEQUENCE",
                                "C000 8E 00 70 START #UPLINK",
                                "C003 86 13 INITA ",
                                "C005 B7 80 ",
                                "C00D 7E C0 F1 JMP SINGON",
                                "****************************",
                                "* PUZZLE SEQUENCE COMPLETE",
                                "* AWARDING +500 SCORE",
                                "****************************",
                                "C019 24 FA ACC 500 #$0F",
                                "C034 39",
                                "C035 7E C0 CTRL RETURN OF CONTROL LOOP"};
            float[] times = { ANIM_TIME,  // WOBO...
                            0.2f, // C000:
                            ANIM_TIME, // C003:
                            0.2f, // C005:
                            ANIM_TIME, // C00D:
                            0.2f, // Dividers
                            ANIM_TIME, // PUZZLE
                            ANIM_TIME,  // AWARDING
                            5f, // Dividers
                            ANIM_TIME, // C019:
                            0.2f, // C034:
                            ANIM_TIME, // C035:
                            0.2f,
                            ANIM_TIME };

            // The script is started without waiting for it; the coroutine itself moves to
            // TurningOut when its lines finish.
            StartCoroutine(WriteToPager(lines, times));
        }

        private void SetDataEnemyDestroyed()
        {
            string[] lines = { "WOBO CONSOLE INIT SEQUENCE",
                                "C000 8E 00 70 START #UPLINK",
                                "C003 86 13 INITA ",
                                "C005 B7 80 ",
                                "C00D 7E C0 F1 JMP SINGON",
                                "****************************",
                                "* ENEMY DESTROYED",
                                "* AWARDING +500 SCORE",
                                "****************************",
                                "C019 24 FA ACC 500 #$0F",
                                "C034 39",
                                "C035 7E C0 CTRL RETURN OF CONTROL LOOP"};
            float[] times = { ANIM_TIME,  // WOBO...
                            0.2f, // C000:
                            ANIM_TIME, // C003:
                            0.2f, // C005:
                            ANIM_TIME, // C00D:
                            0.2f, // Dividers
                            ANIM_TIME, // ENEMY
                            ANIM_TIME,  // AWARDING
                            5f, // Dividers
                            ANIM_TIME, // C019:
                            0.2f, // C034:
                            ANIM_TIME, // C035:
                            0.2f,
                            ANIM_TIME };

            StartCoroutine(WriteToPager(lines, times));
        }

        private IEnumerator SetDataOther()
        {
            // Same word-by-word reveal and TimeOut hold as the game-saved message.
            Text.text = string.Empty;
            yield return new WaitForSeconds(ANIM_TIME);
            var words = _data.Message.Split(' ');
            foreach (var word in words)
            {
                Text.text += word + " ";
                yield return new WaitForSeconds(ANIM_TIME);
            }

            yield return new WaitForSeconds(_data.TimeOut);
            ChangeState(PagerState.TurningOut);
        }

        private IEnumerator SetDataCountdown()
        {
            // Countdowns use the same reveal; PagerMessage keeps only the newest countdown queued.
            Text.text = string.Empty;
            yield return new WaitForSeconds(ANIM_TIME);
            var words = _data.Message.Split(' ');
            foreach (var word in words)
            {
                Text.text += word + " ";
                yield return new WaitForSeconds(ANIM_TIME);
            }

            yield return new WaitForSeconds(_data.TimeOut);
            ChangeState(PagerState.TurningOut);
        }

        private IEnumerator WriteToPager(string[] lines, float[] times)
        {
            Text.text = string.Empty;

            // If there are less strings than max lines we don't have to clear the screen
            if (lines.Length <= MAX_LINES)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    Text.text += lines[i] + '\n';
                    yield return new WaitForSeconds(times[i]);
                }
            }
            else
            {
                // Fill up the first lines to start the scrolling
                for (int i = 0; i < MAX_LINES; i++)
                {
                    // Here the newline goes between lines rather than after them, so the first
                    // screen has no trailing blank line.
                    if (i >= 1) Text.text += "\n";
                    Text.text += lines[i];
                    yield return new WaitForSeconds(times[i]);
                }

                // Scroll and delete lines
                for (int i = MAX_LINES; i < lines.Length; i++)
                {
                    Text.text = string.Empty;
                    for (int j = i - MAX_LINES + 1; j < i + 1; j++)
                        Text.text += lines[j] + '\n';

                    // The pause for line i starts once that line has scrolled into view.
                    yield return new WaitForSeconds(times[i]);
                }
            }

            // Finishing the script hands over to TurningOut, which hides the pager and moves on to
            // the next message.
            ChangeState(PagerState.TurningOut);
        }

        #endregion

        #region States
        private IEnumerator TurnIn()
        {
            // Switches to Displayed synchronously when started, because no yield comes before the
            // change.
            ChangeState(PagerState.Displayed);
            yield return null;
        }

        private IEnumerator TurnOut()
        {
            // Switching to Hidden runs the visibility check, which hides the pager unless in
            // SpeedRun mode. If a queued message exists, TurningIn shows the pager again at once.
            ChangeState(PagerState.Hidden);
            _data = null;
            Text.text = string.Empty;

            // If there's another message waiting go ahead and set it as the current message.
            if (_messages.Count > 0)
            {
                // Messages are taken in arrival order, apart from the countdowns that PagerMessage
                // removed.
                _data = _messages.Dequeue();
                ChangeState(PagerState.TurningIn);
            }
            yield return null;
        }
        #endregion
    }
}
