using UnityEngine;

/// <summary>
/// State of a touch on the screen.
/// </summary>
public enum DragState
{
    /// <summary>
    /// There is no touch
    /// </summary>
    NotDragging,

    /// <summary>
    /// There is a touch but we haven't decided if its a click (within the deadzone, or a press and hold)
    /// </summary>
    TouchStarted,

    /// <summary>
    /// There is a touch and its not in a deadzone. Its a drag.
    /// </summary>
    DragStarted,

    /// <summary>
    /// Poorly named. There is a touch and we are dragging something
    /// </summary>
    DragContinuing,

    /// <summary>
    /// The touch just ended
    /// </summary>
    DragStopped
}
