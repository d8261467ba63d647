/// <summary>
/// Error codes of a chat reply.
/// </summary>
public enum ChatErrorCode
{
    ChatErrorCode_OK = 0,
    ChatErrorCode_Offline = 1,
}
