/*
 * Keeps one shared registry of Collectible instances in a static list that Register adds to and
 * Unregister removes from, and hands out only a read-only view of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages native collectibles.
/// </summary>
public static class Collectibles
{
    private static List<Collectible> collectibles;
    private static IList<Collectible> readOnlyCollectibles;        

    static Collectibles()
    {
        collectibles = new List<Collectible>();
        // AsReadOnly wraps the list instead of copying it, so AllCollectibles shows later
        // registrations without being rebuilt.
        readOnlyCollectibles = collectibles.AsReadOnly();
    }

    public static IList<Collectible> AllCollectibles
    {
        get { return readOnlyCollectibles; }
    }

    public static void Register(Collectible collectible)
    {
        // A duplicate is rejected, so each instance is listed at most once.
        if (collectibles.IndexOf(collectible) >= 0)
        {
            if (Debug.isDebugBuild) Debug.LogWarning("Collectible already registered: " + collectible.name);
            return;
        }

        collectibles.Add(collectible);
    }

    public static void Unregister(Collectible collectible)
    {
        if (!collectibles.Remove(collectible))
            if (Debug.isDebugBuild) Debug.LogWarning("Collectible not registered: " + collectible.name);
    }
}
