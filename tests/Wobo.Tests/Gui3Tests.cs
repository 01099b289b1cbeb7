/*
 * Checks the Gui3CameraPan on-screen pan control and GUI click handling. The constructor creates a
 * main camera with its spring target equal to its position, so it starts at rest, plus a
 * GameManager, and counts every CameraPanStartedEvent. Drag presses the mouse on a world point,
 * steps one frame, moves the mouse a number of screen pixels to the right while still held, and
 * steps again. The last test uses GuiContainer and GuiObject directly, stepping frames by hand and
 * calling UpdateObject itself.
 */
using System;
using InControl;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class Gui3Tests : Scene
    {
        private readonly SpringCamera camera;
        private int panStarts;

        public Gui3Tests()
        {
            camera = Make<SpringCamera>("MainCamera", c => c.gameObject.AddComponent<Camera>());
            camera.SetTarget(new Vector3(0, 0, -10));
            camera.transform.position = new Vector3(0, 0, -10);
            Make<GameManager>("GameManager");
            EventManager.Register<CameraPanStartedEvent>(PanStarted);
        }

        private void PanStarted(CameraPanStartedEvent e)
        {
            panStarts++;
        }

        /// <summary>
        /// The layer decides whether a press hits the control; the test with layer 0 shows a miss.
        /// The collider gives the hit shape. The PanControlButton child is the knob, whose
        /// localPosition KnobOffset reads. The Highlight is on at start.
        /// </summary>
        private Gui3CameraPan MakePan(int layer)
        {
            return Make<Gui3CameraPan>("PanControl", p =>
            {
                p.gameObject.layer = layer;
                p.gameObject.AddComponent<BoxCollider>();
                p.BaseMesh = p.gameObject.AddComponent<MeshRenderer>();
                p.ButtonMesh = Make<MeshRenderer>("PanControlButton", null, p);
                Make<ActiveObject>("Highlight", a => a.OnAtStart = true, p);
            });
        }

        private static Vector3 KnobOffset(Gui3CameraPan pan)
        {
            return GameBaseBehaviour.FindChildRecursive(pan.transform, "PanControlButton").localPosition;
        }

        private void Drag(Vector3 from, float pixels)
        {
            Mouse(from, true);
            Host.Step();
            // The press is made at a world point, but the move is made in screen pixels, so the
            // world point goes through the main camera first.
            var screen = GameManager.Instance.MainCamera.WorldToScreenPoint(from);
            Host.SetMouse(new Vector3(screen.x + pixels, screen.y, 0), true);
            Host.Step();
        }

        [Fact]
        public void DraggingThePanControlPansTheCameraUntilRelease()
        {
            var pan = MakePan(Layers.Gui);
            var highlight = pan.GetComponentInChildren<ActiveObject>();
            Host.Step();
            Assert.True(highlight.IsEnabled);

            // A 10-pixel drag to the right moves the knob to x = −0.8 and pans the camera to x =
            // 0.5. It also raises one pan-start event and turns the highlight off.
            Drag(pan.transform.position, 10);
            Assert.Equal(-.8f, KnobOffset(pan).x, 3);
            Assert.Equal(.5f, camera.Pan.x, 3);
            Assert.Equal(1, panStarts);
            Assert.False(highlight.IsEnabled);

            // Releasing the mouse snaps both the knob and the camera pan back to zero.
            Host.SetMouse(Input.mousePosition, false);
            Host.Step();
            Assert.Equal(0f, KnobOffset(pan).x);
            Assert.Equal(0f, camera.Pan.x);
        }

        [Fact]
        public void APressOffTheGuiLayersCapturesNothing()
        {
            // On layer 0 the press misses the control, so the knob stays put and no pan starts.
            var pan = MakePan(0);
            Drag(pan.transform.position, 10);
            Assert.Equal(0f, KnobOffset(pan).x);
            Assert.Equal(0, panStarts);
        }

        [Fact]
        public void TheKnobStaysWithinItsRadiusForMouseAndKeys()
        {
            var pan = MakePan(Layers.GuiNonNeb);
            // A 500-pixel drag is clamped: the knob stops at −2 and the pan at MaxPan.
            Drag(pan.transform.position, 500);
            Assert.Equal(-2f, KnobOffset(pan).x, 3);
            Assert.Equal(camera.MaxPan, camera.Pan.x, 3);
            Host.SetMouse(Input.mousePosition, false);
            Host.Step();

            // W and D together push diagonally, yet the knob's length is still clamped to 2, not
            // 2√2 ≈ 2.83.
            Host.HoldKey(KeyCode.W, true);
            Host.HoldKey(KeyCode.D, true);
            Host.Step();
            Assert.Equal(2f, KnobOffset(pan).magnitude, 3);
            Host.HoldKey(KeyCode.W, false);
            Host.HoldKey(KeyCode.D, false);
            Host.Step();
            Assert.Equal(0f, KnobOffset(pan).magnitude);
            Assert.Equal(0f, camera.Pan.magnitude);
        }

        [Fact]
        public void ThePanControlHidesWhileCinematicsOrAGamepadShow()
        {
            var pan = MakePan(Layers.Gui);
            Host.Step();
            Assert.True(pan.BaseMesh.enabled);
            // Setting CinematicsDisplayed hides both meshes at once, and clearing it shows them
            // again, with no frame stepped. Attaching a gamepad hides the control as well.
            GameManager.Instance.CinematicsDisplayed = true;
            Assert.False(pan.BaseMesh.enabled || pan.ButtonMesh.enabled);
            GameManager.Instance.CinematicsDisplayed = false;
            Assert.True(pan.BaseMesh.enabled);
            InputManager.AttachDevice(new InputDevice());
            Assert.False(pan.BaseMesh.enabled);
        }

        [Fact]
        public void AButtonIsClickedOnceByATouchEndingOnIt()
        {
            int clicks = 0;
            var button = Make<GUIButtonObject>("Button", b =>
            {
                b.gameObject.layer = Layers.Gui;
                b.gameObject.AddComponent<BoxCollider>();
                b.transform.position = new Vector3(3, 0, 0);
            });
            button.OnClicked += (s, e) => clicks++;

            // A press and release on the button give one click after 0.1 s.
            Mouse(button.transform.position, true);
            Host.Step();
            Mouse(button.transform.position, false);
            Host.Run(.1f);
            Assert.Equal(1, clicks);

            // A 200-pixel drag ends the touch off the button, so no second click is counted.
            Drag(button.transform.position, 200);
            Host.SetMouse(Input.mousePosition, false);
            Host.Step();
            Assert.Equal(1, clicks);
        }

        /// <summary>
        /// The smallest concrete GuiObject, used only for hit tests.
        /// </summary>
        private class Box : GuiObject
        {
            public Box(Rect rect) : base(rect) { }
        }

        [Fact]
        public void AFadedOutChildIsNoLongerClickableAndZOrderDecidesTheHit()
        {
            var container = new GuiContainer(new Rect(0, 0, 100, 100)) { IsClickThrough = true };
            // Both boxes cover the same area. The hit goes to the lower ZIndex, not the order of
            // Add: back (2) beats front (5) until front drops to 1.
            var back = new Box(new Rect(0, 0, 50, 50)) { ZIndex = 2 };
            var front = new Box(new Rect(0, 0, 50, 50)) { ZIndex = 5 };
            container.Add(front);
            container.Add(back);
            Assert.Same(back, container.GetClickableOnPosition(new Vector2(10, 10)));
            front.ZIndex = 1;
            Assert.Same(front, container.GetClickableOnPosition(new Vector2(10, 10)));
            // A hidden container reports no hit.
            container.Visible = false;
            Assert.Null(container.GetClickableOnPosition(new Vector2(10, 10)));
            container.Visible = true;

            front.FadeOut();
            back.FadeOut();
            // Twenty-five frames of one Frame each, with UpdateObject called every time, are
            // enough to fade both boxes to zero opacity, after which nothing is clickable.
            for (int i = 0; i < 25; i++)
            {
                Host.Step(Frame);
                container.UpdateObject();
            }
            Assert.Equal(0f, front.Opacity);
            Assert.Null(container.GetClickableOnPosition(new Vector2(10, 10)));
        }
    }
}
