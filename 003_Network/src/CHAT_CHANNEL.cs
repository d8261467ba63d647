/// <summary>
/// Chat channels, one bit each; the value is the type of a chat command.
/// </summary>
public enum CHAT_CHANNEL
{
    CC_NONE = 0,
    CC_WORLD = 64,
    CC_GUILD = 8,
    CC_HOUSE = 16,
    CC_WHISPER = 32,
    CC_SYSTEM = 512,
    CHAT_CHANNEL_WISPER = CC_WHISPER,
}
