/// <summary>
/// One instance opened or scored anew.
/// </summary>
public struct InstanceOpenNewClientCmd
{
    public InstanceInfo data;
}
