using UnityEngine;

/// <summary>
/// Base class for the game's behaviours.
/// </summary>
public class GameBaseBehaviour : MonoBehaviour
{
    private Transform _cachedTransform;

    /// <summary>
    /// The object's transform, cached on first use.
    /// </summary>
    public Transform CachedTransform
    {
        get { return _cachedTransform ?? (_cachedTransform = transform); }
    }

    protected virtual void Awake()
    {
        _cachedTransform = transform;
    }

    protected Transform FindChildRecursive(string name)
    {
        return FindChildRecursive(CachedTransform, name);
    }

    /// <summary>
    /// Finds a descendant of the parent by name, depth first.
    /// </summary>
    public static Transform FindChildRecursive(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            var child = parent.GetChild(i);
            if (child.name == name) return child;

            var found = FindChildRecursive(child, name);
            if (found != null) return found;
        }

        return null;
    }
}
