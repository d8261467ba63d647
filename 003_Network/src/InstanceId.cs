/// <summary>
/// Ids of instances the client itself starts.
/// </summary>
public enum InstanceId
{
    CLIENT_SHADOW_VS_FIGHT = 9001,
}
