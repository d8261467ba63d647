/// <summary>
/// An effect curve; APPLY_TYPE says what the curve's value drives.
/// </summary>
public class FXInfoCurve
{
    public enum APPLY_TYPE
    {
        FX_INFO_PARAM,
        FX_INFO_COLOR,
        FX_INFO_ALPHA,
    }
}
