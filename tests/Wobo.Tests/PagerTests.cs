/*
 * Exercises Gui3Pager, which shows PagerMessageEvent messages on a child Text, and Countdown,
 * which posts speed-run time messages. Messages reach them only through EventManager. The tests
 * check how text is revealed over time, how queued messages are ordered or dropped, and when the
 * pager object is visible. With a loaded level pack, they also check what the countdown writes and
 * when it kills the Wobo and reloads the level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Gui3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace WoboTests
{
    public class PagerTests : Scene
    {
        /// <summary>
        /// The Pager child and its Text are assigned before activation, and one frame runs before
        /// any message is sent.
        /// </summary>
        private Gui3Pager MakePager()
        {
            var pager = Make<Gui3Pager>("Gui3Pager", p =>
            {
                p.Pager = new GameObject("Pager");
                p.Pager.transform.parent = p.transform;
                p.Text = p.Pager.AddComponent<Text>();
            });
            Host.Step();
            return pager;
        }

        private void Send(PagerMessageType type, string message, float timeOut = .5f)
        {
            EventManager.FireEvent(new PagerMessageEvent(this) { Message = message, TimeOut = timeOut, MessageType = type });
        }

        [Fact]
        public void AGameSavedMessageIsWrittenWordByWordThenHidden()
        {
            var pager = MakePager();
            Assert.False(pager.Pager.activeSelf);
            Send(PagerMessageType.GameSaved, "Game saved here", 1f);
            Assert.True(pager.Pager.activeSelf);

            // Words appear about 0.1 s apart, each followed by a space. After the 1 s timeout, the
            // pager hides and clears its text.
            Host.Run(.15f);
            Assert.Equal("Game ", pager.Text.text);
            Host.Run(.1f);
            Assert.Equal("Game saved ", pager.Text.text);
            Host.Run(.1f);
            Assert.Equal("Game saved here ", pager.Text.text);
            Host.Run(1.2f);
            Assert.False(pager.Pager.activeSelf);
            Assert.Equal(string.Empty, pager.Text.text);
        }

        [Fact]
        public void ALongObjectiveIsHeldForItsTimeOutAfterItsLastLineThenHidden()
        {
            var pager = MakePager();
            // With seven lines, after 3.5 s only the last four are shown.
            Send(PagerMessageType.ObjectiveUpdate, "1\n2\n3\n4\n5\n6\n7", 1f);
            Host.Run(3.5f);
            Assert.Equal("4\n5\n6\n7\n", pager.Text.text);
            Host.Run(1.2f);
            Assert.False(pager.Pager.activeSelf);
        }

        [Fact]
        public void QueuedMessagesFollowAndANewCountdownDropsTheQueuedOnes()
        {
            var pager = MakePager();
            // A shows first. Of the two countdowns queued behind it, only C2 is expected to show,
            // and B, sent after C2, still follows it.
            Send(PagerMessageType.Other, "A");
            Send(PagerMessageType.Countdown, "C1");
            Send(PagerMessageType.Countdown, "C2");
            Send(PagerMessageType.Other, "B");

            Host.Run(.35f);
            Assert.Equal("A ", pager.Text.text);
            Host.Run(.75f);
            Assert.Equal("C2 ", pager.Text.text);
            Host.Run(.7f);
            Assert.Equal("B ", pager.Text.text);
        }

        [Fact]
        public void ThePagerHidesDuringCinematicsAndStaysInSpeedRun()
        {
            var pager = MakePager();
            // During cinematics the text is still written but the pager stays hidden, and it shows
            // again as soon as the flag clears.
            GameManager.Instance.CinematicsDisplayed = true;
            Send(PagerMessageType.Other, "Hello");
            Host.Run(.3f);
            Assert.False(pager.Pager.activeSelf);
            Assert.Equal("Hello ", pager.Text.text);

            GameManager.Instance.CinematicsDisplayed = false;
            Assert.True(pager.Pager.activeSelf);
            // In speed run the text clears after the message, but the pager object stays active.
            GameState.GameMode = (int)eGameMode.SpeedRun;
            Host.Run(1f);
            Assert.Equal(string.Empty, pager.Text.text);
            Assert.True(pager.Pager.activeSelf);
        }

        /// <summary>
        /// Loads a level in speed-run mode at a given elapsed time and collects every pager
        /// message; the Countdown is created last, after the time is set.
        /// </summary>
        private List<string> SpeedRun(int level, double levelTime)
        {
            Make<LevelPackEpisode1>("LevelPack", p => p.Thumbnails = new Material[8]);
            GameState.GameMode = (int)eGameMode.SpeedRun;
            GameManager.Instance.LoadLevel(level, false);
            GameState.CurrentLevelTime = TimeSpan.FromSeconds(levelTime);
            var messages = new List<string>();
            EventManager.Register<PagerMessageEvent>(m => messages.Add(m.Message));
            Make<Countdown>("Countdown");
            return messages;
        }

        [Fact]
        public void ACountdownPastParTimeKillsTheWoboAfterTheDelayAndReloadsTheLevel()
        {
            var messages = SpeedRun(0, 140.5);
            var wobo = Make<Wobo>("Wobo");
            Host.Run(1.05f);
            // Eight seconds left are expected to be reported after about a second.
            Assert.Equal(new[] { "Remaining time: 00:08\n" }, messages);

            // The Wobo keeps control through 9.75 s and loses it by 10.75 s. The same level is
            // requested a second time, and the level time restarts near zero.
            Host.Run(8.7f);
            Assert.Equal(Wobo.ControlFlags.All, wobo.Controllable);
            Host.Run(1f);
            Assert.Equal(Wobo.ControlFlags.None, wobo.Controllable);
            Assert.Equal(new[] { 1, 1 }, Host.LevelsRequested);
            Assert.InRange(GameState.CurrentLevelTime.TotalSeconds, 0, 1);
        }

        [Fact]
        public void TheCountdownWritesMinutesFromTenWithoutALeadingZero()
        {
            // Level 6 at 50.5 s reports ten minutes as "10", two digits like the "00" above.
            var messages = SpeedRun(6, 50.5);
            Host.Run(1.05f);
            Assert.Equal(new[] { "Remaining time: 10:08\n" }, messages);
        }

        [Fact]
        public void TheCountdownDoesNothingInNormalMode()
        {
            // In normal mode, no message is sent and the Wobo stays controllable.
            var messages = SpeedRun(0, 149);
            GameState.GameMode = (int)eGameMode.Normal;
            var wobo = Make<Wobo>("Wobo");
            Host.Run(4f);
            Assert.Empty(messages);
            Assert.Equal(Wobo.ControlFlags.All, wobo.Controllable);
        }
    }
}
