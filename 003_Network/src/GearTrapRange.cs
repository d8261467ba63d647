using UnityEngine;

public enum GearTrapRange
{
    /// <summary>
    /// Zero is Rectangle, so an unset range reads as a rectangle.
    /// </summary>
    Rectangle = 0, // 长方形
    Cycle = 1,  // 圆形
}
