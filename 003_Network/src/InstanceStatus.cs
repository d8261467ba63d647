/// <summary>
/// Steps of a team instance that FBStatusStep does not name.
/// </summary>
public static class InstanceStatus
{
    public const byte INSTANCE_STATUS_SELECT_BUFF = 8;
}
