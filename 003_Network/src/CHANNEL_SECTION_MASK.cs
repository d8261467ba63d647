/// <summary>
/// Bits of a chat message's pos: where the message is shown.
/// </summary>
public enum CHANNEL_SECTION_MASK
{
    show_on_chat_window = 1,
    right_corner = 2,
    notice = 4,
    broadcast = 8,
}
