using UnityEngine;

/// <summary>
/// Touch and mouse input seen the same way: the first touch when there are touches, else the left
/// mouse button.
/// </summary>
public static class InputUtil
{
    /// <summary>
    /// True while an NGUI input field has the keyboard.
    /// </summary>
    public static bool IsUIFocus
    {
        get { return null != UIInput.selection; }
    }

    public static int get_touch_count()
    {
        if (Input.touchCount > 0)
            return Input.touchCount;
        return Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) ? 1 : 0;
    }

    public static bool has_touch_down()
    {
        if (Input.touchCount > 0)
            return TouchPhase.Began == Input.GetTouch(0).phase;
        return Input.GetMouseButtonDown(0);
    }

    public static bool has_touch_up()
    {
        if (Input.touchCount > 0)
        {
            TouchPhase phase = Input.GetTouch(0).phase;
            return TouchPhase.Ended == phase || TouchPhase.Canceled == phase;
        }
        return Input.GetMouseButtonUp(0);
    }

    public static Vector3 get_touch_pos()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).position;
        return Input.mousePosition;
    }
}
