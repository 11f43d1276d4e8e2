/*
 * Reads the first touch (or the mouse) once per frame and tells readers the drag phase, where the
 * press began and how far it moved since the last frame. A press that stays inside DeadZone pixels
 * of where it began is still a touch, not a drag.
 */
using UnityEngine;

public static class DragManager
{
    public static float DeadZone = 10f;

    private static int s_Frame = -1;
    private static DragState s_DragState = DragState.NotDragging;
    private static Vector2 s_InitialPosition;
    private static Vector2 s_LastPosition;
    private static Vector2 s_Motion;

    public static DragState DragState { get { update(); return s_DragState; } }

    public static Vector2 InitialPosition { get { update(); return s_InitialPosition; } }

    public static Vector2 Motion { get { update(); return s_Motion; } }

    private static void update()
    {
        if (s_Frame == Time.frameCount)
        {
            return;
        }
        s_Frame = Time.frameCount;

        bool pressed = Input.touchCount > 0 || Input.GetMouseButton(0);
        Vector2 position = Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;
        s_Motion = Vector2.zero;

        if (!pressed)
        {
            s_DragState = (s_DragState == DragState.NotDragging || s_DragState == DragState.DragStopped) ? DragState.NotDragging : DragState.DragStopped;
            return;
        }

        switch (s_DragState)
        {
            case DragState.NotDragging:
            case DragState.DragStopped:
                s_InitialPosition = position;
                s_DragState = DragState.TouchStarted;
                break;
            case DragState.TouchStarted:
                if ((position - s_InitialPosition).magnitude > DeadZone)
                {
                    s_Motion = position - s_LastPosition;
                    s_DragState = DragState.DragStarted;
                }
                break;
            default:
                s_Motion = position - s_LastPosition;
                s_DragState = DragState.DragContinuing;
                break;
        }
        s_LastPosition = position;
    }
}
