/// <summary>
/// Guild leave command that carries no fields of its own.
/// </summary>
public struct LeaveGuildClientCmd
{
}
