/// <summary>
/// Has no fields; any value of it is just the default.
/// </summary>
public struct GetArena3v3InfoClientCmd
{
}
