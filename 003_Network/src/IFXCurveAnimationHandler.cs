using UnityEngine;

/// <summary>
/// Receives the values of an effect's curve animation.
/// </summary>
public interface IFXCurveAnimationHandler
{
    void OnCurveAnimation_Init(string curve_name, FXInfoCurve.APPLY_TYPE apply_type, ref Vector4 value, ref float value_scale);

    void OnCurveAnimation_Update(string curve_name, FXInfoCurve.APPLY_TYPE apply_type, Vector4 value);

    void OnCurveAnimation_End();
}
