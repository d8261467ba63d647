/// <summary>
/// Ids of UIControlEnable rows of functions.
/// </summary>
public enum Function_IDs
{
    FUNCID_DRAGONSOULINHERIT = 117,
}
