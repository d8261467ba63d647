/// <summary>
/// An instance timeout command with no fields to read or write.
/// </summary>
public struct InstanceTimeoutClientCmd
{
}
