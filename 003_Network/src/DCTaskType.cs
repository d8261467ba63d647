/// <summary>
/// Six task categories numbered 1 to 6, with no member at 0.
/// </summary>
public enum DCTaskType
{
    DC_GuideLine = 1,
    DC_MainLine = 2,
    DC_BranchLine = 3,
    DC_Daily = 4,
    DC_Activity = 5,
    DC_Other = 6,
}
