/// <summary>
/// Group enums: income modes bounded by GroupIncome_Max (4); synced stats hp, hp max, mp and mp max
/// at 0 to 3; normal or honor mode; response modes; result codes from GroupOk (0) to
/// GroupDiffCountry (13) with GroupNum (14) as the count; add modes invite and request; client
/// accept and refuse responses; and fight info operations start, stop, clear and save. Each Max or
/// Num member sits one past the last real value, so a loop bounded by it leaves it out.
/// </summary>
internal enum GroupIncomeMode
{
    GroupIncome_None = 0,
    GroupIncome_Free = 1,
    GroupIncome_Leader = 2,
    GroupIncome_Group = 3,
    GroupIncome_Max = 4,
};

internal enum GroupSynList
{
    group_hp = 0,
    group_hp_max = 1,
    group_mp = 2,
    group_mp_max = 3,
};

internal enum GroupMode
{
    GroupMode_Normal = 0,
    GroupMode_Honor = 1,
};

internal enum GroupResMode
{
    GroupResMode_Normal = 0,
    GroupResMode_RefuseAll = 1,
    GroupResMode_AcceptAll= 2,
};

internal enum GroupResInfo
{
    GroupOk = 0,
    DesExistGroup = 1,
    IsExistGroup = 2,
    GroupNotExist = 3,
    GroupNoRightOperate = 4,
    GroupNotOnLine = 5,
    GroupIsFull = 6,
    RefuseInviteGroup = 7,
    RefuseRequestGroup = 8,
    GroupNoMember = 9,
    SelfHasTeam = 10,
    DesHasTeam = 11,
    GroupIndexFull = 12,
    GroupDiffCountry = 13,

    GroupNum = 14,
};

internal enum GroupAddPlayerMode
{
    GroupNoMode = 0,
    GroupInvite = 1,
    GroupRequest = 2,
};

internal enum GroupClientResMode
{
    GroupAcceptRequset = 0,
    GroupAcceptInvite = 1,
    GroupRefuseRequest = 2,
    GroupRefuseInvite = 3,
};

internal enum GroupFightInfoOpType
{
    GroupFightInfoOp_None = 0,
    GroupFightInfoOp_Start = 1,
    GroupFightInfoOp_Stop = 2,
    GroupFightInfoOp_Clear = 3,
    GroupFightInfoOp_Save = 4,
};
