/// <summary>
/// Kinds of floating damage digits.
/// </summary>
public enum DAMAGE_FONT_EFFECT
{
    NORMAL = 0,
    CRITICAL = 1,
}
