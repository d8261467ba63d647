/// <summary>
/// An empty struct with no fields; nothing needs filling before use.
/// </summary>
public struct ExitInstanceClientCmd
{
}
