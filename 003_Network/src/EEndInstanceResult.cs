/// <summary>
/// Why the server ended an instance; IER_CHEAT_KILL: the kills were judged a cheat.
/// </summary>
public enum EEndInstanceResult : uint
{
    IER_CHEAT_KILL = 1,
}
