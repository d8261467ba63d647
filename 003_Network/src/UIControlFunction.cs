/// <summary>
/// Ids of UIControlEnable rows of equipment functions.
/// </summary>
public enum UIControlFunction
{
    HP_Damo = 113,
}
