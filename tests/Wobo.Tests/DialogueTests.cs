/*
 * Checks that a DialogueDirector plays a DialogueScript line by line through the display of each
 * line's speaker, covering text reveal, voice audio, camera focus, cinematics, skipping and the
 * post-dialogue trigger. The constructor builds two displays at x = 5 and x = −5, a Probe that
 * counts post triggers, and a script of two lines, the overseer first and then Wobo, each with a
 * one-second timeout. It ends with one Host.Step. Each test changes only the script's flags, and
 * sometimes the director's script list, before triggering the director.
 */
using System.Linq;
using Assets.Scripts.Game.Dialogues;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace WoboTests
{
    public class DialogueTests : Scene
    {
        private readonly SpringCamera camera;
        private readonly Wobo wobo;
        private readonly DialogueDisplay overseer, woboDisplay;
        private readonly Probe post;
        private readonly DialogueScript script;
        private readonly DialogueDirector director;

        /// <summary>
        /// A Triggerable that only counts DoTrigger calls. The TriggerState the tests check comes
        /// from the Triggerable base.
        /// </summary>
        private class Probe : Triggerable
        {
            public int Triggered;

            protected override bool DoTrigger(int triggerState, GameObject sender)
            {
                Triggered++;
                return true;
            }
        }

        public DialogueTests()
        {
            Make<GameManager>("GameManager");
            camera = Make<SpringCamera>("Camera", c => Make<CinematicsCamera>("Cinematics", null, c));
            wobo = Make<Wobo>("Wobo");
            overseer = Display("OverseerDisplay", 5);
            woboDisplay = Display("WoboDisplay", -5);
            post = Make<Probe>("PostTrigger");
            script = new DialogueScript { DialogueName = "Talk", PostDialogueTrigger = post, PostDialogueTriggerState = 1 };
            // The '*' in the text is shown as a line break, and the displayed line ends with a
            // space. "Hello there" is 11 characters long, so the break sits at index 11 of the
            // 17-character result.
            script.Lines.Add(new DialogueLine { Speaker = SpeakerName.Overseer, DialogueLineText = "Hello there*Wobo", DialogueLineTimeout = 1 });
            script.Lines.Add(new DialogueLine { Speaker = SpeakerName.Wobo, DialogueLineText = "Hi", DialogueLineTimeout = 1 });
            director = Make<DialogueDirector>("Director", d =>
            {
                d.Speakers.Add(new DialogueSpeaker { Speaker = SpeakerName.Overseer, Display = overseer });
                d.Speakers.Add(new DialogueSpeaker { Speaker = SpeakerName.Wobo, Display = woboDisplay });
                d.Scripts = new[] { script };
            });
            Host.Step();
        }

        private static DialogueDisplay Display(string name, float x)
        {
            return Make<DialogueDisplay>(name, d =>
            {
                d.transform.position = new Vector3(x, 0, 0);
                d.DialogueCanvas = Make<Canvas>("Canvas", null, d);
                d.DialogueText = Make<Text>("Text", null, d);
            });
        }

        private static AudioSource Voice(string prefab)
        {
            // Finds the one AudioSource spawned from the named prefab. Single throws if there is
            // none or more than one, which makes the test fail.
            return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Single(a => a.name == prefab + "(Clone)");
        }

        [Fact]
        public void ATwoSpeakerScriptShowsRevealsAndVoicesEachLine()
        {
            // The single focus offset applies to the first line only: the camera aims at
            // (5,0,0)+(0,1,0) = (5,1,0) for the overseer but at (−5,0,0) for Wobo. Vectors are
            // compared through ToString so that tiny float differences round away.
            script.CameraCharacterFocus = script.UnfocusCameraOnEnd = true;
            script.CameraCharacterFocusOffsets.Add(new Vector3(0, 1, 0));
            director.Trigger(0, null);
            Host.Step();
            var text = overseer.DialogueText.text;
            Assert.True(overseer.DialogueCanvas.gameObject.activeSelf);
            Assert.Equal("Hello there\nWobo ".Length, text.Length);
            Assert.Equal('\n', text[11]);
            // One step after the trigger the text already has its final length and breaks, but
            // every other character is still a '0' or '1' placeholder. By 0.5 s the real text is
            // shown.
            Assert.True(text.Replace("\n", "").Replace(" ", "").All(c => c == '0' || c == '1'));
            Assert.True(Voice("OverseerDialogueTextDisplayed").isPlaying);
            Assert.Equal(new Vector3(5, 1, 0).ToString(), camera.Target.ToString());

            Host.Run(.5f);
            Assert.Equal("Hello there\nWobo ", overseer.DialogueText.text);
            // At 1.1 s the overseer's one-second line has ended: its canvas and voice are off, and
            // Wobo's line, voice and camera focus have started.
            Host.Run(.6f);
            Assert.False(overseer.DialogueCanvas.gameObject.activeSelf);
            Assert.False(Voice("OverseerDialogueTextDisplayed").isPlaying);
            Assert.True(Voice("WoboDialogueTextDisplayed").isPlaying);
            Assert.True(woboDisplay.DialogueCanvas.gameObject.activeSelf);
            Assert.Equal(new Vector3(-5, 0, 0).ToString(), camera.Target.ToString());

            // After Wobo's line ends, the probe has fired once with state 1. UnfocusCameraOnEnd
            // sends the camera back to Wobo's position plus FollowOffset.
            Host.Run(1f);
            Assert.False(woboDisplay.DialogueCanvas.gameObject.activeSelf);
            Assert.False(Voice("WoboDialogueTextDisplayed").isPlaying);
            Assert.Equal(1, post.Triggered);
            Assert.Equal(1, post.TriggerState);
            Assert.Equal((wobo.transform.position + camera.FollowOffset).ToString(), camera.Target.ToString());
        }

        [Fact]
        public void ADisabledScriptDoesNothing()
        {
            // With the script disabled, nothing shows even after 3 s: the canvas stays hidden, the
            // text stays empty and no post trigger runs.
            script.IsEnabled = false;
            director.Trigger(0, null);
            Host.Run(3f);
            Assert.False(overseer.DialogueCanvas.gameObject.activeSelf);
            Assert.Equal(string.Empty, overseer.DialogueText.text);
            Assert.Equal(0, post.Triggered);
        }

        [Fact]
        public void ADialogueTriggeredDuringACinematicEndsItAndGivesControlBackAfterwards()
        {
            script.UseCinematics = true;
            var next = new DialogueScript { DialogueName = "Next" };
            next.Lines.Add(new DialogueLine { Speaker = SpeakerName.Wobo, DialogueLineText = "Hm", DialogueLineTimeout = 1 });
            director.Scripts = new[] { script, next };
            director.Trigger(0, null);
            Host.Run(.5f);
            // The trigger with state 1 is used here for the second script, "Next". Starting it
            // hides the first script's canvas and ends its cinematic at once. Three seconds later
            // Wobo has all controls back, and the first script's post trigger has still fired
            // once.
            director.Trigger(1, null);
            Assert.False(overseer.DialogueCanvas.gameObject.activeSelf);
            Assert.False(GameManager.Instance.CinematicsDisplayed);
            Host.Run(3f);
            Assert.Equal(Wobo.ControlFlags.All, wobo.Controllable);
            Assert.Equal(1, post.Triggered);
        }

        [Fact]
        public void ASkipRestoresControlAndRunsThePostTriggerLater()
        {
            script.UseCinematics = script.CanBeSkipped = true;
            director.Trigger(0, null);
            Host.Step();
            // During a cinematic dialogue Wobo has no controls.
            Assert.Equal(Wobo.ControlFlags.None, wobo.Controllable);
            Assert.True(GameManager.Instance.CinematicsDisplayed);

            // Escape gives the controls back and clears the text and voice at once, but the post
            // trigger fires only about 0.6 s later, and only once.
            Press(KeyCode.Escape);
            Assert.Equal(Wobo.ControlFlags.All, wobo.Controllable);
            Assert.False(GameManager.Instance.CinematicsDisplayed);
            Assert.False(overseer.DialogueCanvas.gameObject.activeSelf);
            Assert.False(Voice("OverseerDialogueTextDisplayed").isPlaying);
            Assert.Equal(0, post.Triggered);
            Host.Run(.6f);
            Assert.Equal(1, post.Triggered);
            Host.Run(2f);
            Assert.Equal(1, post.Triggered);
        }
    }
}
