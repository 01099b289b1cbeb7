using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wobo.Tests
{
    /// <summary>
    /// Each test starts on an empty scene, with its own PlayerPrefs file, and builds the objects it needs as a scene load would.
    /// </summary>
    public abstract class Scene : IDisposable
    {
        protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "wobo-tests-" + Guid.NewGuid() + ".json");

        protected Scene()
        {
            Host.Reset();
            Host.SetPlayerPrefsFile(PrefsFile);
        }

        public void Dispose()
        {
            Host.Reset();
            File.Delete(PrefsFile);
        }

        /// <summary>
        /// An object carrying T, built inactive so that setup runs before Awake, then activated.
        /// </summary>
        protected static T Make<T>(string name, Action<T> setup = null, Component parent = null, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.parent = parent.transform;
            var component = go.AddComponent<T>();
            if (setup != null) setup(component);
            go.SetActive(active);
            return component;
        }
    }
}
