using UnityEngine;

/// <summary>
/// State of the on-screen joystick, written by JoyStickPositionControl and MoveControl and read by
/// the main player's movement. ForwardAngle is in degrees, as MoveFollow_WASD counts it: 0 for the
/// stick pushed right, 90 up, 180 left, -90 down. Intensity runs from 0 (centre) to 1 (rim).
/// </summary>
public static class JoyStick
{
    public enum JoyStickArrowIndex
    {
        ArrowUp,
        ArrowDown,
        ArrowLeft,
        ArrowRight,
    }

    public static bool IsDraging = false;
    public static float ForwardAngle = 0.0f;
    public static float Intensity = 0.0f;

    public static float DirToJoyStickAngle(Vector2 dir)
    {
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }
}
