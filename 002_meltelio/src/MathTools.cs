/*
 * Groups angle helpers that use a five-digit constant for pi, fixed-point helpers that scale
 * between int and float by 100, 1000 or 10000, and single-bit and multi-bit operations on uint
 * flag words.
 */
using UnityEngine;

public static class MathTools
{
    /// <summary>
    /// This value is shorter than Mathf.PI, so AngleToRadian(180) returns 3.14159, slightly below
    /// Mathf.PI.
    /// </summary>
    public const float _PI = 3.14159f;

    public static float AngleToRadian(float angle)
    {
        // The angle is folded into the -180..180 range first, so 270 becomes -90 and then about
        // -1.5708.
        return AngleIn180(angle) / 180f * _PI;
    }

    /// <summary>
    /// % keeps the sign and wraps every 2 * _PI, so 4 radians gives 4 / 3.14159 * 180,
    /// about 229.2.
    /// </summary>
    public static float RadianToAngle(float radian)
    {
        return (radian % (2f * _PI)) / _PI * 180f;
    }

    public static float AngleIn180(float angle)
    {
        // C# % keeps the sign of the dividend, so the result here lies in (-360, 360), and the
        // checks below move it into [-180, 180]. For example, -190 becomes 170, while both 180 and
        // -180 are left as they are.
        angle %= 360f;

        if (angle > 180f)
        {
            angle -= 360f;
        }
        else if (angle < -180f)
        {
            angle += 360f;
        }

        return angle;
    }

    public static float IntToFloat_p2(int val)
    {
        return val / 100f;
    }

    public static int FloatToInt_p2(float val)
    {
        // The cast truncates toward zero, so 1.239f gives 123 and -0.015f gives -1, not -2.
        return (int)(val * 100f);
    }

    public static float IntToFloat_p3(int val)
    {
        return val / 1000.0f;
    }

    public static int FloatToInt_p3(float val)
    {
        return (int)(val * 1000.0f);
    }

    public static float IntToFloat_p4(int val)
    {
        return val / 10000.0f;
    }

    public static int FloatToInt_p4(float val)
    {
        return (int)(val * 10000.0f);
    }

    public static uint set_bit(uint data, int idx)
    {
        // The shift count of a uint is masked to idx & 31, so set_bit(0, 3) returns 8 and an idx
        // of 35 also sets bit 3.
        uint bits = 1u << idx;
        return data | bits;
    }

    public static uint set_bits(uint data, uint bits)
    {
        return data | bits;
    }

    public static uint clr_bit(uint data, int idx)
    {
        uint bit = 1u << idx;
        uint mask = ~bit;
        return data & mask;
    }

    public static uint clr_bits(uint data, uint bits)
    {
        uint mask = ~bits;
        return data & mask;
    }

    public static bool has_bit(uint data, int idx)
    {
        uint bit = 1u << idx;
        // The test is nonzero rather than equal to bit, so the cast to int does not change the
        // answer even for bit 31.
        return ((int)(data & bit)) != 0;
    }

    public static uint has_bits(uint data, uint bits)
    {
        // Returns the shared bits rather than a bool, so has_bits(0b1010, 0b0110) is 0b0010. A
        // nonzero result means at least one bit matches, not that all do.
        return (data & bits);
    }
}
