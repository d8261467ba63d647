/// <summary>
/// Star levels of an instance result; 3 is the best.
/// </summary>
public enum ESScoreLevel
{
    ESScoreLevel_0 = 0,
    ESScoreLevel_1 = 1,
    ESScoreLevel_2 = 2,
    ESScoreLevel_3 = 3,
}
