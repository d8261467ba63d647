
/// <summary>
/// Game type enum with a single member, GameType_ZQ, at value 1.
/// </summary>
internal enum GameType
{
    GameType_ZQ = 1, // 棕钱说事
}
