/// <summary>
/// What a guild info request asks the server to send.
/// </summary>
public enum ESynFlag : uint
{
    ALL = 0xFFFFFFFF,
}
