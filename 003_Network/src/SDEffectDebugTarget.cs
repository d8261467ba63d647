using UnityEngine;

/// <summary>
/// Placeholder target placed in effect-editing scenes; effects aimed at it are retargeted at run
/// time.
/// </summary>
public class SDEffectDebugTarget : SDEffectTarget
{
    public static SDEffectDebugTarget Me;

    void Awake()
    {
        Me = this;
    }

    void OnDestroy()
    {
        Me = null;
    }
}
