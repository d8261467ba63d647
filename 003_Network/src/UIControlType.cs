/// <summary>
/// Ids of UIControlEnable rows of friend actions.
/// </summary>
public enum UIControlType
{
    E_Battle = 121,
}
