/// <summary>
/// Result of an arena match request.
/// </summary>
public enum ArenaErrorCode : uint
{
    ARENA_ERROR_SUCCESS = 0,
    ARENA_ERROR_TIMEOUT = 1,
    ARENA_ERROR_REPEAT = 2,
}
