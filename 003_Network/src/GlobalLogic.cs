/// <summary>
/// Shared numeric constants of the game logic.
/// </summary>
public static class GlobalLogic
{
    /// <summary>Milliseconds to seconds.</summary>
    public const float VALUE_0_001F = 0.001f;
    public const float VALUE_N1 = -1.0f;
}
