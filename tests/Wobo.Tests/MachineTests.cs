/*
 * Drives crushers, a grinder, touch destroyers, fall cleanup and rotating props through the test
 * host, and checks positions and states after set amounts of simulated time. Each machine is built
 * inactive through Make, with its serialized fields filled by Set, and is then activated. Body and
 * Drop keep a physics object high above the origin and then move it onto whatever sits there for
 * one frame. Host.Run durations add up within a test, so each assertion refers to the total time
 * since the scene was built.
 */
using Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class MachineTests : Scene
    {
        /// <summary>
        /// Builds a crusher whose child piston starts at local y 5 with a trigger collider and
        /// RagdollOnCollision; the fields are set inside setup so they are in place before the
        /// crusher's Awake.
        /// </summary>
        private static Crusher MakeCrusher(float[] intervals, Vector3 crush)
        {
            return Make<Crusher>("Crusher", c =>
            {
                var piston = Make<Rigidbody>("Piston", p =>
                {
                    p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                    p.gameObject.AddComponent<RagdollOnCollision>();
                    p.transform.localPosition = new Vector3(0, 5, 0);
                }, c);
                Set(c, "piston", piston);
                Set(c, "crushDirection", crush);
                Set(c, "crushRestoreIntervals", intervals);
            });
        }

        /// <summary>
        /// Parks a body with a Rigidbody and collider at y 20, clear of anything at the origin
        /// until Drop.
        /// </summary>
        private static T Body<T>(string name, Component parent = null) where T : Component
        {
            return Make<T>(name, b =>
            {
                b.gameObject.AddComponent<Rigidbody>();
                b.gameObject.AddComponent<BoxCollider>();
                b.transform.position = new Vector3(0, 20, 0);
            }, parent);
        }

        private static void Drop(Component body)
        {
            body.transform.position = Vector3.zero;
            Host.Step();
        }

        [Fact]
        public void ACrusherWaitsCrushesStaysAndRestoresInCycles()
        {
            // Intervals 1 and 2 with an offset of -2 take the piston from y 5 to y 3. In total
            // time, it is still up at 0.5 s, moving with RagdollOnCollision enabled at 1.1 s, and
            // resting at 3 with it disabled at 1.3 s.
            var crusher = MakeCrusher(new[] { 1f, 2f }, new Vector3(0, -2, 0));
            var piston = crusher.GetComponentInChildren<Rigidbody>();
            var ragdoll = crusher.GetComponentInChildren<RagdollOnCollision>();
            Host.Run(.5f);
            Assert.Equal(5f, piston.position.y);
            Assert.False(ragdoll.IsEnabled);

            Host.Run(.6f);
            Assert.InRange(piston.position.y, 3.01f, 4.99f);
            Assert.True(ragdoll.IsEnabled);
            Host.Run(.2f);
            Assert.Equal(3f, piston.position.y);
            Assert.False(ragdoll.IsEnabled);

            // At 3.5 s the piston is rising, at 4.5 s it is back at 5, and at 5.7 s it is
            // descending in the next cycle.
            Host.Run(2.2f);
            Assert.InRange(piston.position.y, 3.2f, 4f);
            Host.Run(1f);
            Assert.Equal(5f, piston.position.y);
            Host.Run(1.2f);
            Assert.True(piston.position.y < 5f);
        }

        [Fact]
        public void ACrusherWithoutIntervalsStaysStill()
        {
            var crusher = MakeCrusher(new float[0], new Vector3(0, -2, 0));
            Host.Run(3f);
            Assert.Equal(5f, crusher.GetComponentInChildren<Rigidbody>().position.y);
        }

        [Fact]
        public void AWoboUnderACrushingPistonDies()
        {
            var wobo = Make<Wobo>("Wobo", w => w.gameObject.AddComponent<BoxCollider>());
            // The Wobo at y 1.5 lies in the path of a piston moving from 5 to 1. It keeps control
            // until the 0.5 s wait ends, and once crushed it loses control and a load of level 0
            // is requested.
            wobo.transform.position = new Vector3(0, 1.5f, 0);
            MakeCrusher(new[] { .5f }, new Vector3(0, -4, 0));
            Host.Run(.4f);
            Assert.Equal(Wobo.ControlFlags.All, wobo.Controllable);
            Host.Run(.4f);
            Assert.Equal(Wobo.ControlFlags.None, wobo.Controllable);
            Assert.Equal(new[] { 0 }, Host.LevelsRequested);
        }

        [Fact]
        public void ACatcherFallingIntoARunningGrinderIsDestroyedAndStopsIt()
        {
            GameObject blocker = null, destroyer = null;
            Transform rotor1 = new GameObject("Rotor1").transform, rotor2 = new GameObject("Rotor2").transform;
            var grinder = Make<Grinder>("Grinder", g =>
            {
                blocker = Make<BoxCollider>("Blocker", null, g).gameObject;
                destroyer = Make<DestroyOnTouch>("Destroyer", d => d.gameObject.AddComponent<BoxCollider>().isTrigger = true, g).gameObject;
                Set(g, "grinderCollider", blocker);
                Set(g, "destroyer", destroyer);
                Set(g, "rotor1", rotor1);
                Set(g, "rotor2", rotor2);
                g.AudioRunningEmpty = g.gameObject.AddComponent<AudioSource>();
                Make<ParticleSystem>("Sparks", null, g);
            });
            var sparks = grinder.GetComponentInChildren<ParticleSystem>();
            // One frame after activation a running grinder is expected: sound, destroyer and
            // sparks on, blocker off, state 1, and the two rotors turned opposite ways.
            Host.Step();
            Assert.True(grinder.AudioRunningEmpty.isPlaying && destroyer.activeSelf && sparks.enableEmission);
            Assert.False(blocker.activeSelf);
            Assert.Equal(Triggerable.TriggerState1, grinder.TriggerState);
            Assert.True((rotor1.localRotation * Vector3.forward).x < 0 && (rotor2.localRotation * Vector3.forward).x > 0);

            var catcher = Body<CatcherAI>("Catcher");
            Drop(catcher);
            // Unity's overloaded equality makes a destroyed object compare equal to null, which is
            // how destruction is checked here and below.
            Assert.True(catcher == null);
            Assert.False(grinder.AudioRunningEmpty.isPlaying || destroyer.activeSelf || sparks.enableEmission);
            Assert.True(blocker.activeSelf);

            grinder.Trigger(Triggerable.TriggerState1, null);
            Assert.True(grinder.AudioRunningEmpty.isPlaying);
            grinder.Trigger(Triggerable.TriggerState0, null);
            Assert.False(destroyer.activeSelf);
        }

        [Fact]
        public void ADestroyerTakesBeltObjectsAndCatchersButNotTheWobo()
        {
            var destroyer = Make<DestroyOnTouch>("Destroyer", d => d.gameObject.AddComponent<BoxCollider>().isTrigger = true);
            var box = Body<MovedByBelt>("Box");
            var wobo = Body<Wobo>("Wobo");
            var rock = Body<BoxCollider>("Rock");
            Drop(box);
            Drop(wobo);
            Drop(rock);
            // Only the MovedByBelt box is expected to go; the Wobo and a plain collider remain.
            Assert.True(box == null);
            Assert.False(wobo == null || rock == null);

            // With onlyDisable set, touching with the catcher's child arm deactivates the whole
            // catcher instead of destroying it, and CatcherDestroyed still fires once.
            Set(destroyer, "onlyDisable", true);
            int destroyed = 0;
            destroyer.CatcherDestroyed += (s, e) => destroyed++;
            var catcher = Make<TaskableCatcher>("Catcher", c => c.transform.position = new Vector3(0, 20, 0));
            var arm = Body<Rigidbody>("Arm", catcher);
            Drop(arm);
            Assert.False(catcher.gameObject.activeSelf);
            Assert.False(catcher == null);
            Assert.Equal(1, destroyed);
        }

        [Fact]
        public void FallenObjectsAreDestroyedAndPropsTurnAboutTheirAxis()
        {
            // A MinHeight of -5 puts y -6 below the limit.
            var crate = Make<DestroyFallen>("Crate", d => d.MinHeight = -5);
            Host.Step();
            crate.transform.position = new Vector3(0, -6, 0);
            Host.Step();
            Assert.True(crate == null);

            var prop = Make<ConstantRotate>("Prop", r => { r.Speed = 90; r.Axis = Vector3.right; });
            var wheel = Make<ConstantRotateBounds>("Wheel", r =>
            {
                r.Speed = 90;
                r.Axis = Vector3.forward;
                r.transform.position = new Vector3(1, 0, 0);
                r.gameObject.AddComponent<BoxCollider>().center = new Vector3(1, 0, 0);
            });
            Host.Run(1f);
            // At 90 degrees per second, one second turns forward about right to straight down.
            Assert.Equal(-1f, (prop.transform.rotation * Vector3.forward).y, 3);
            // The wheel's collider centre is at (2, 0, 0). Its offset (-1, 0, 0), turned a quarter
            // turn about forward, becomes (0, -1, 0), so the expected (2, -1, 0) matches a turn
            // about the bounds centre.
            Assert.Equal(2f, wheel.transform.position.x, 3);
            Assert.Equal(-1f, wheel.transform.position.y, 3);
        }
    }
}
