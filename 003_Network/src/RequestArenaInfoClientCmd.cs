/// <summary>
/// An empty struct: the message has no body, only its type.
/// </summary>
public struct RequestArenaInfoClientCmd
{
}
