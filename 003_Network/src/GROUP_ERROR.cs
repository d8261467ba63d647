/// <summary>
/// Team command results; team.GroupError shows the text of each, in this order.
/// </summary>
public enum GROUP_ERROR : byte
{
    GroupOk,
    Same_Team,
    Target_Team,
    NoTeam,
    Unallow,
    Offline,
    Full,
    Decline_Inv,
    Decline_Apply,
    Not_In_Team,
    Same_Group,
    Target_Group,
    Group_Full,
    TARGET_CAMP_DIFF,
    GroupOther,
}
