/// <summary>
/// Holds the one unsigned code, ret_code, sent back when a login fails.
/// </summary>
public struct ServerReturnLoginFailedCmd
{
    public uint ret_code;
}
