/// <summary>
/// Ids of special instances of the world map.
/// </summary>
public enum InstanceType
{
    INSTANCE_CENTER = 1,
}
