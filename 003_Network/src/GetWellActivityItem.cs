
/// <summary>
/// Carries one uint item_id for the well activity.
/// </summary>
public struct GetWellActivityItem
{
    public uint item_id;
};
