/*
 * Turns a stream of gestures into a start, move and end sequence for subclasses, and the dragging
 * flag is its only state between calls.
 */
using UnityEngine;

public abstract class Gui3DragArea : Gui3Object
{
    protected bool dragging = false;

    protected abstract void OnDrag(Vector2 delta);
    protected abstract void OnDragEnd(Vector2 delta);

    public override void HandleInput(Gesture gesture)
    {
        // Every gesture is ignored until a PreDragStart arrives, and a second PreDragStart during
        // a drag is ignored too. DragStarted therefore runs before any OnDrag.
        if (!dragging)
        {
            if (gesture.Type == GestureType.PreDragStart)
            {
                dragging = true;
                DragStarted();
            }
        }
        else
        {
            if (gesture.Type == GestureType.Drag || gesture.Type == GestureType.PreDrag)
            {
                OnDrag(gesture.Delta);
            }
            else if (gesture.Type == GestureType.DragEnd || gesture.Type == GestureType.PreDragEnd)
            {
                dragging = false;
                OnDragEnd(gesture.Delta);
            }
        }
    }

    protected virtual void DragStarted()
    {
    }
}
