/// <summary>
/// Guild enums: member jobs from leader (1) to normal (4) with none at 0; the open flags verify,
/// close and open; result codes from GuildOk (0) to CountryNoApply (14) with GuildNum (15) as the
/// count, numbered the same as GroupResInfo up to 13; add modes and client responses shaped like
/// the group ones; GuildOp actions 0 to 16 covering create, attend, leave, appointments, update,
/// level, sign, distribute, war start and end, instance and usurp; member update kinds add, remove
/// and job; and GuildInfoFlag codes 0 to 5. GuildInfoFlag is the only public type here, and the
/// rest are internal.
/// </summary>
internal enum GuildMemberJob
{
    GuildMembeJob_None = 0,
    GuildMemberJob_Leader = 1,
    GuildMemberJob_SubLeader = 2,
    GuildMemberJob_Officer = 3,
    GuildMemberJob_Normal = 4,
};

internal enum GuildOpenFlag
{
    GuildOpenFlag_Verify = 0,
    GuildOpenFlag_Close = 1,
    GuildOpenFlag_Open = 2,
};

internal enum GuildResInfo
{
    GuildOk = 0,
    DesExistGuild = 1,
    IsExistGuild = 2,
    GuildNotExist = 3,
    GuildNoRightOperate = 4,
    GuildNotOnLine = 5,
    GuildIsFull = 6,
    RefuseInviteGuild = 7,
    RefuseRequestGuild = 8,
    GuildNoMember = 9,
    SelfHasTeam = 10,
    DesHasTeam = 11,
    GuildIndexFull = 12,
    GuildDiffCountry = 13,
    CountryNoApply = 14,

    GuildNum = 15,
};

internal enum GuildAddPlayerMode
{
    GuildNoMode = 0,
    GuildInvite = 1,
    GuildRequest = 2,
};

internal enum GuildClientResMode
{
    GuildAcceptRequset = 0,
    GuildAcceptInvite = 1,
    GuildRefuseRequest = 2,
    GuildRefuseInvite = 3,
};

internal enum GuildOp
{
    GuildOp_Create = 0,
    GuildOp_Attend = 1,
    GuildOp_Leave = 2,

    GuildOp_AppointLeader = 3,
    GuildOp_AppointSubLeader = 4,
    GuildOp_AppointOfficer = 5,
    GuildOp_UnAppoint = 6,

    GuildOp_UpdateGuild = 7,
    GuildOp_GuildAddLevel = 8,
    GuildOp_GuildSign = 9,

    GuildOp_GuildDistribute = 10,
    GuildOp_GuildWarStart = 11,
    GuildOp_GuildWarEnd = 12,
    GuildOp_GuildInstance = 13,
    GuildOp_GuildUsurp = 14,    // 夺取
    GuildOp_GuildUsurpSuc = 15,// 夺取成功
    GuildOp_guildUsurpFail = 16, // 夺取失败
};

internal enum GuildMemberUpdateType
{
    GuildMemberUpdate_None = 0,
    GuildMemberUpdate_Add = 1,
    GuildMemberUpdate_Remove = 2,
    GuildMemberUpdate_Job = 3,
};

public enum GuildInfoFlag
{
    GuildInfoFlag_CreateRet = 0,
    GuildInfoFlag_Find = 1,
    GuildInfoFlag_CantNotFind = 2,
    GuildInfoFlag_Attend = 3,
    GuildInfoFlag_Update = 4,
    GuildInfoFlag_ViewOther = 5,
};
