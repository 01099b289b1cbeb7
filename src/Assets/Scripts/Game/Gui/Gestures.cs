/*
 * Builds each frame's gestures from mouse button 0 as finger 0, keeping the last position and
 * whether a drag has started between frames. Update must run once per frame before GUI code reads
 * or removes gestures, as GameManager.Update does.
 */
using System.Collections.Generic;
using UnityEngine;

public enum GestureType
{
    TouchStart,
    TouchEnd,
    PreDragStart,
    PreDrag,
    PreDragEnd,
    Drag,
    DragEnd
}

/// <summary>
/// What one finger did this frame; positions in GUI coordinates (y from the top of the screen).
/// </summary>
public class Gesture
{
    public GestureType Type;
    public int Id;
    public Vector2 Position;
    public Vector2 Delta;
}

/// <summary>
/// The gestures of this frame, built from the mouse (finger 0).
/// </summary>
public static class Gestures
{
    private const int MouseFinger = 0;

    private static readonly List<Gesture> gestures = new List<Gesture>();
    private static Vector2 lastPosition;
    private static bool dragging;

    public static bool GestureAvailable
    {
        get { return gestures.Count > 0; }
    }

    public static void Update()
    {
        gestures.Clear();
        // Flipped so that y counts from the top, matching the GUI coordinates the gestures carry.
        var position = new Vector2(Input.mousePosition.x, Input.mousePosition.y).FlipY();
        var delta = position - lastPosition;

        if (Input.GetMouseButtonDown(0))
        {
            dragging = false;
            Add(GestureType.TouchStart, position, Vector2.zero);
        }
        else if (Input.GetMouseButton(0) && delta.magnitude > 0f)
        {
            // Movement on the frame of the press is not counted. The first moving frame after it
            // adds PreDragStart and then PreDrag.
            if (!dragging)
            {
                dragging = true;
                Add(GestureType.PreDragStart, position, Vector2.zero);
            }
            Add(GestureType.PreDrag, position, delta);
        }

        // This is not an else, so a press and release in one frame give TouchStart then TouchEnd.
        // After a drag, PreDragEnd comes before TouchEnd.
        if (Input.GetMouseButtonUp(0))
        {
            if (dragging)
            {
                dragging = false;
                Add(GestureType.PreDragEnd, position, delta);
            }
            Add(GestureType.TouchEnd, position, Vector2.zero);
        }

        // Set on every Update, pressed or not, so delta is the movement since the previous Update.
        lastPosition = position;
    }

    private static void Add(GestureType type, Vector2 position, Vector2 delta)
    {
        gestures.Add(new Gesture { Type = type, Id = MouseFinger, Position = position, Delta = delta });
    }

    public static List<Gesture> GetGestures(GestureType type)
    {
        return gestures.FindAll(g => g.Type == type);
    }

    public static List<Gesture> GetGestures(int fingerId)
    {
        return gestures.FindAll(g => g.Id == fingerId);
    }

    /// <summary>
    /// Lets one handler consume a finger's gestures so that later readers this frame do not see
    /// them.
    /// </summary>
    public static void RemoveGesturesForFinger(int fingerId)
    {
        gestures.RemoveAll(g => g.Id == fingerId);
    }
}
