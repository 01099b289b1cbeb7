// Stand-in for the level serializer plug-in (UnitySerializer): it restores no saved level, so IsDeserializing
// stays false and the game's OnDeserialized handlers are never called; no saved game is stored under its key.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class SerializeThis : Attribute { }

public static class LevelSerializer
{
    private const string SaveKey = "LevelSerializerSavedGame";

    public static bool IsDeserializing { get { return false; } }

    public static bool SaveGameExists { get { return PlayerPrefs.HasKey(SaveKey); } }
}

public static class Radical
{
    public static Transform FindChildIncludingDeactivated(Transform parent, string name)
    {
        if (parent.name == name) return parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            var found = FindChildIncludingDeactivated(parent.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }
}
