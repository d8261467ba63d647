/*
 * FromCurve splits a curve's keyframes into four parallel arrays and keeps both wrap modes;
 * ToCurve builds a new curve from those arrays. A round trip keeps each key's time, value and
 * tangents, and the wrap modes.
 */
using UnityEngine;

/// <summary>
/// An AnimationCurve as public fields, so UniLuaUtil can write it to a Lua table and read it back.
/// </summary>
public class MyAnimationCurve
{
    /// <summary>
    /// time, value, inTangent and outTangent are indexed alike, one slot per keyframe, and must
    /// have the same length, because ToCurve takes the count from time alone.
    /// </summary>
    public float[] time;
    public float[] value;
    public float[] inTangent;
    public float[] outTangent;
    public WrapMode preWrapMode;
    public WrapMode postWrapMode;

    public void FromCurve(AnimationCurve curve)
    {
        Keyframe[] keys = curve.keys;
        time = new float[keys.Length];
        value = new float[keys.Length];
        inTangent = new float[keys.Length];
        outTangent = new float[keys.Length];
        for (int i = 0; i < keys.Length; ++i)
        {
            time[i] = keys[i].time;
            value[i] = keys[i].value;
            inTangent[i] = keys[i].inTangent;
            outTangent[i] = keys[i].outTangent;
        }
        preWrapMode = curve.preWrapMode;
        postWrapMode = curve.postWrapMode;
    }

    public AnimationCurve ToCurve()
    {
        // If time was never filled, the result is a curve with no keys that still has the stored
        // wrap modes.
        int n = time == null ? 0 : time.Length;
        Keyframe[] keys = new Keyframe[n];
        for (int i = 0; i < n; ++i)
        {
            keys[i] = new Keyframe(time[i], value[i], inTangent[i], outTangent[i]);
        }
        AnimationCurve curve = new AnimationCurve(keys);
        curve.preWrapMode = preWrapMode;
        curve.postWrapMode = postWrapMode;
        return curve;
    }
}
