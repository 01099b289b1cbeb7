using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tile of the path finder: a column and a gap in it.
/// </summary>
public struct Point : IEquatable<Point>
{
    public readonly int X;
    public readonly int Y;

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }

    public bool Equals(Point other)
    {
        return X == other.X && Y == other.Y;
    }

    public override bool Equals(object obj)
    {
        return obj is Point && Equals((Point)obj);
    }

    public override int GetHashCode()
    {
        return X * 397 ^ Y;
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(Point a, Point b)
    {
        return !a.Equals(b);
    }
}

/// <summary>
/// A queue giving back the element of the smallest priority first (in order of arrival among equals).
/// </summary>
public class PriorityQueue<TElement, TPriority> where TPriority : IComparable<TPriority>
{
    private readonly List<KeyValuePair<TPriority, TElement>> entries = new List<KeyValuePair<TPriority, TElement>>();

    public int Count
    {
        get { return entries.Count; }
    }

    public void Enqueue(TElement element, TPriority priority)
    {
        int index = entries.Count;
        while (index > 0 && entries[index - 1].Key.CompareTo(priority) > 0)
        {
            index--;
        }
        entries.Insert(index, new KeyValuePair<TPriority, TElement>(priority, element));
    }

    public KeyValuePair<TPriority, TElement> Dequeue()
    {
        var first = entries[0];
        entries.RemoveAt(0);
        return first;
    }

    public bool Remove(TElement element)
    {
        int index = entries.FindIndex(e => EqualityComparer<TElement>.Default.Equals(e.Value, element));
        if (index < 0) return false;

        entries.RemoveAt(index);
        return true;
    }

    public void Clear()
    {
        entries.Clear();
    }
}

[Flags]
public enum PathStepType
{
    None = 0,
    Walk = 1,
    Fly = 2
}

public struct PathStepVector
{
    public PathStepType StepType;
    public Vector3 Source;
    public Vector3 Destination;

    public PathStepVector(PathStepType stepType, Vector3 source, Vector3 destination)
    {
        StepType = stepType;
        Source = source;
        Destination = destination;
    }
}

public class PathResult
{
    public readonly bool Found;
    public readonly List<PathStepVector> Steps;

    public PathResult(bool found, List<PathStepVector> steps)
    {
        Found = found;
        Steps = steps;
    }
}

/// <summary>
/// Something that blocks the path finder's column it stands in, between its bottom and top offsets
/// (from its position) at the column's left and right edges.
/// </summary>
public class PathFinderObject : GameBaseBehaviour
{
    public float LeftBottomOffset;
    public float LeftTopOffset;
    public float RightBottomOffset;
    public float RightTopOffset;
}

/// <summary>
/// A part of the level that never moves: a floor, a wall, a slope.
/// </summary>
public class StaticPathFinderObject : PathFinderObject
{
}

/// <summary>
/// A moving platform or a door: blocks the columns under its width while active.
/// </summary>
public class DynamicPathFinderObject : PathFinderObject
{
    public float Width = 1f;
    public bool IsActive = true;

    private bool _wasActive;

    public bool ActiveChanged { get; private set; }
    public bool Moved { get; private set; }
    public Vector3 LastPosition { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        ActiveChanged = true;
        _wasActive = IsActive;
        LastPosition = CachedTransform.position;
    }

    void Update()
    {
        if (IsActive != _wasActive)
        {
            ActiveChanged = true;
            _wasActive = IsActive;
        }

        var position = CachedTransform.position;
        if (position.x != LastPosition.x || position.y != LastPosition.y || position.z != LastPosition.z)
        {
            Moved = true;
        }
    }

    public void ClearFlags()
    {
        ActiveChanged = false;
        Moved = false;
        LastPosition = CachedTransform.position;
    }
}
