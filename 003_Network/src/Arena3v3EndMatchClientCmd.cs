/// <summary>
/// Empty payload with no fields; the message type alone says what happens.
/// </summary>
public struct Arena3v3EndMatchClientCmd
{
}
