/// <summary>
/// Ids of UIControlEnable rows.
/// </summary>
public static class UIControl
{
    public const int UIControl_DragonExchange = 118;
}
