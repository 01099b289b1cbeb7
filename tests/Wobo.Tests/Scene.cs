using System;
using System.IO;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WoboTests
{
    /// <summary>
    /// Each test starts on an empty scene with fresh saved data in its own PlayerPrefs file,
    /// and builds the objects it needs as a scene load would.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        protected const float Frame = 1f / 60f;
        /// <summary>
        /// A new file name per instance keeps tests from reading each other's prefs; Dispose
        /// deletes the file.
        /// </summary>
        protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "wobo-tests-" + Guid.NewGuid() + ".json");

        protected Scene()
        {
            // The file is set before loading, so GameState starts from this test's empty file.
            Host.SetPlayerPrefsFile(PrefsFile);
            SavedState.Load();
            Host.Reset();
        }

        public void Dispose()
        {
            Host.Reset();
            // ToList copies the list because detaching changes InputManager.Devices during the
            // loop.
            foreach (var device in InputManager.Devices.ToList()) InputManager.DetachDevice(device);
            File.Delete(PrefsFile);
        }

        /// <summary>
        /// An object carrying T, built inactive so that setup runs before Awake, then activated.
        /// </summary>
        protected static T Make<T>(string name, Action<T> setup = null, Component parent = null, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // Parenting and setup happen while the object is inactive; passing active as false
            // leaves activation, and so Awake, to the caller.
            if (parent != null) go.transform.parent = parent.transform;
            var component = go.AddComponent<T>();
            if (setup != null) setup(component);
            go.SetActive(active);
            return component;
        }

        /// <summary>
        /// Sets a serialized field, as the scene's data would.
        /// </summary>
        protected static void Set(object target, string field, object value)
        {
            // GetField with NonPublic does not return private fields declared on base types, so
            // each base is searched in turn. An unknown name throws with the field name.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new ArgumentException(field);
        }

        /// <summary>
        /// A gamepad button or direction pressed for one frame, then released.
        /// </summary>
        protected static void Press(InputControl control)
        {
            // The release frame lets the next Press count as a new press.
            control.Value = 1f;
            Host.Step(Frame);
            control.Value = 0f;
            Host.Step(Frame);
        }

        protected static void Press(KeyCode key)
        {
            // A key press takes one frame and has no release step.
            Host.PressKey(key);
            Host.Step(Frame);
        }

        /// <summary>
        /// Puts the mouse over a world point, seen from the game's main camera.
        /// </summary>
        protected static void Mouse(Vector3 world, bool pressed)
        {
            Host.SetMouse(GameManager.Instance.MainCamera.WorldToScreenPoint(world), pressed);
        }

        /// <summary>
        /// Gives the tests a way to call GameState.LoadData to reload saved values.
        /// </summary>
        protected class SavedState : GameState
        {
            public static void Load()
            {
                LoadData();
            }
        }
    }
}
