// Stand-in for the InControl input library (a device library): attached devices and their controls.
// The host attaches and detaches devices (raising the events) and sets each control's Value per frame;
// at the end of every frame the engine stand-in moves Value into LastValue.
using System;
using System.Collections.Generic;

namespace InControl
{
    public class OneAxisInputControl
    {
        public float Value { get; set; }
        public float LastValue { get; private set; }

        internal void EndFrame() { LastValue = Value; }
    }

    public class InputControl : OneAxisInputControl { }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice();

        public InputControl Action1 { get; } = new InputControl();
        public InputControl Action2 { get; } = new InputControl();
        public InputControl Back { get; } = new InputControl();
        public InputControl Menu { get; } = new InputControl();
        public InputControl DPadUp { get; } = new InputControl();
        public InputControl DPadDown { get; } = new InputControl();
        public InputControl DPadLeft { get; } = new InputControl();
        public InputControl DPadRight { get; } = new InputControl();
        public InputControl LeftStickUp { get; } = new InputControl();
        public InputControl LeftStickDown { get; } = new InputControl();
        public InputControl LeftStickLeft { get; } = new InputControl();
        public InputControl LeftStickRight { get; } = new InputControl();
        public InputControl RightStickX { get; } = new InputControl();
        public InputControl RightStickY { get; } = new InputControl();

        internal void EndFrame()
        {
            foreach (var c in new[] { Action1, Action2, Back, Menu, DPadUp, DPadDown, DPadLeft, DPadRight, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, RightStickX, RightStickY })
                c.EndFrame();
        }
    }

    public static class InputManager
    {
        private static readonly List<InputDevice> devices = new List<InputDevice>();

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        public static IList<InputDevice> Devices { get { return devices.AsReadOnly(); } }

        /// <summary>
        /// Here the active device is the last one attached, or InputDevice.Null when none is; in
        /// InControl it is the device that most recently gave input, so input on an earlier device
        /// never makes it active in this stub.
        /// </summary>
        public static InputDevice ActiveDevice { get { return devices.Count > 0 ? devices[devices.Count - 1] : InputDevice.Null; } }

        /// <summary>Host: a device is plugged in.</summary>
        public static void AttachDevice(InputDevice device)
        {
            devices.Add(device);
            if (OnDeviceAttached != null) OnDeviceAttached(device);
        }

        /// <summary>Host: a device is unplugged.</summary>
        public static void DetachDevice(InputDevice device)
        {
            devices.Remove(device);
            if (OnDeviceDetached != null) OnDeviceDetached(device);
        }

        internal static void EndFrame()
        {
            foreach (var d in devices) d.EndFrame();
        }
    }
}
