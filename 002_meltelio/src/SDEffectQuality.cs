/// <summary>
/// Quality tag of an effect object: LowHide objects hide at low quality, MiddleHide at low and
/// middle quality, Default objects are never touched.
/// </summary>
public enum SDEffectQuality
{
    None,
    Default,
    LowHide,
    MiddleHide,
}
