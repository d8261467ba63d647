/// <summary>
/// Auto-finish outcome codes: continue (0), finish (1) or package_full (2).
/// </summary>
public enum DragonTowerAutoFinishResult
{
    DragonTowerAutoFinishResult_continue = 0,
    DragonTowerAutoFinishResult_finish = 1,
    DragonTowerAutoFinishResult_package_full = 2,
}
