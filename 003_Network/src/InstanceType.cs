/// <summary>
/// Ids of special instances of the world map; INSTANCE_CENTER (0) is no instance chosen, which has
/// no details to show.
/// </summary>
public enum InstanceType
{
    INSTANCE_CENTER = 0,
}
