/*
 * Checks that a crane reached through a TriggerableHackingProxy takes the input, shows its action
 * button and light, and on Return, or on Escape during its cinematic, gives the input back and
 * raises HackingFinished. The constructor builds the GameManager and the camera pair that every
 * test needs. It also registers Finished, so each HackingFinished sender lands in the finished
 * list. Tests then move time with Host.Step or Host.Run and send keys with Press, asserting the
 * crane's state between those calls.
 */
using System.Collections.Generic;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Crane;
using Assets.Scripts.Triggers;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class CraneTests : Scene
    {
        /// <summary>
        /// Senders of HackingFinished in arrival order, so comparing it with { crane } proves
        /// exactly one event came from that crane.
        /// </summary>
        private readonly List<object> finished = new List<object>();

        public CraneTests()
        {
            Make<GameManager>("GameManager");
            Make<SpringCamera>("Camera", c => Make<CinematicsCamera>("Cinematics", null, c));
            // xUnit builds a new CraneTests instance for each test, so this registration and the
            // finished list start fresh every time.
            EventManager.Register<HackingFinished>(Finished);
        }

        private void Finished(HackingFinished e)
        {
            finished.Add(e.Sender);
        }

        /// <summary>
        /// Builds the child objects the crane looks up: the GUIButtonAction button, two foot
        /// transforms whose rotation the tests read, and a Light ActiveObject. The cinematics flag
        /// is set by name through Set.
        /// </summary>
        private static Crane MakeCrane(bool cinematics = false)
        {
            return Make<Crane>("Crane", c =>
            {
                Make<GUIButtonObject>("GUIButtonAction", null, c, false);
                new GameObject("FootLeft").transform.parent = c.transform;
                new GameObject("FootRight").transform.parent = c.transform;
                Make<ActiveObject>("Light", null, c);
                Set(c, "cinematics", cinematics);
            });
        }

        private static TriggerableHackingProxy Proxy(params Hackable[] targets)
        {
            return Make<TriggerableHackingProxy>("Proxy", p => p.Targets = targets);
        }

        /// <summary>
        /// Turns a foot's local rotation into its facing direction. An unturned foot gives z = 1, a
        /// foot turned +90° about Y gives x = 1, and one turned −90° gives x = −1.
        /// </summary>
        private static Vector3 Foot(Crane crane, string name)
        {
            return GameBaseBehaviour.FindChildRecursive(crane.transform, name).localRotation * Vector3.forward;
        }

        private static GameObject Button(Crane crane)
        {
            return GameBaseBehaviour.FindChildRecursive(crane.transform, "GUIButtonAction").gameObject;
        }

        [Fact]
        public void ActionReleasesTheCrateAndFinishesTheHacking()
        {
            var crane = MakeCrane();
            var proxy = Proxy(crane);
            Host.Step();
            proxy.Trigger(1, null);
            Assert.Same(crane, GameManager.Instance.GetCapturedInput(false));
            Assert.True(Button(crane).activeSelf);
            Assert.True(crane.GetComponentInChildren<ActiveObject>().IsEnabled);

            // Return hands the input back and hides the button at once. The proxy then takes the
            // input, and 4.2 s later it still holds it, the feet face outward and exactly one
            // HackingFinished has come from the crane.
            Press(KeyCode.Return);
            Assert.Null(GameManager.Instance.GetCapturedInput(false));
            Assert.False(Button(crane).activeSelf);
            GameManager.Instance.CaptureInput(proxy);
            Host.Run(4.2f);
            Assert.Same(proxy, GameManager.Instance.GetCapturedInput(true));
            Assert.Equal(1f, Foot(crane, "FootLeft").x, 4);
            Assert.Equal(-1f, Foot(crane, "FootRight").x, 4);
            Assert.Equal(new object[] { crane }, finished);

            // A finished crane does not reopen: a second trigger captures no input and leaves the
            // button hidden.
            proxy.Trigger(1, null);
            Assert.Null(GameManager.Instance.GetCapturedInput(false));
            Assert.False(Button(crane).activeSelf);
        }

        [Fact]
        public void ActionIsIgnoredWhileAnotherObjectHoldsTheInput()
        {
            var crane = MakeCrane();
            var proxy = Proxy(crane);
            proxy.Trigger(1, null);
            // With the proxy holding the input, Return never reaches the crane: a second later the
            // left foot still faces forward (z = 1) and the button is still shown.
            GameManager.Instance.CaptureInput(proxy);
            Press(KeyCode.Return);
            Host.Run(1f);
            Assert.Equal(1f, Foot(crane, "FootLeft").z, 4);
            Assert.True(Button(crane).activeSelf);
        }

        [Fact]
        public void SkippingTheCinematicFinishesTheHacking()
        {
            // The cinematics flag makes the trigger start a cinematic. Escape then finishes the
            // hacking within the same Press call, without any frame being run.
            var crane = MakeCrane(true);
            Proxy(crane).Trigger(1, null);
            Assert.True(GameManager.Instance.CinematicsDisplayed);

            Press(KeyCode.Escape);
            Assert.Equal(new object[] { crane }, finished);
            Assert.False(GameManager.Instance.CinematicsDisplayed);
            Assert.Null(GameManager.Instance.GetCapturedInput(false));
            Assert.False(Button(crane).activeSelf);
        }

        [Fact]
        public void MoveToNextTargetOpensTheNextAvailableOne()
        {
            var first = MakeCrane();
            var second = MakeCrane();
            var proxy = Proxy(first, second);
            proxy.Trigger(1, null);
            Assert.Same(first, GameManager.Instance.GetCapturedInput(false));
            // MoveToNextTarget moves the input from the first crane to the second and shows the
            // second crane's button.
            proxy.MoveToNextTarget();
            Assert.Same(second, GameManager.Instance.GetCapturedInput(false));
            Assert.True(Button(second).activeSelf);
        }
    }
}
