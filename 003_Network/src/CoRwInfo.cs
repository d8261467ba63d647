/*
 * Defines shared data types only: enums that give fixed numeric codes to packages, player
 * attributes and states, quests, rankings, scenes, skills, shops and related ideas, small structs
 * made solely of public fields, and three callback delegates. No type here has methods or
 * behaviour; an enum value stored in one of the structs' byte, ushort or uint fields needs an
 * explicit cast, and each field's width sets the range it can hold. Several enums mix explicit and
 * implicit numbering, so their values depend on member order, and several end with a MAX, Max or
 * Num member that bounds the real values. Types declared without an access modifier are internal.
 */
using System.Net.Sockets;



/// <summary>
/// Members are numbered implicitly from PackageSubType_None = 0, so Equip is 1, StorMoney 10,
/// DragonSoulStoneEquip 22 and PackageSubType_MAX 23. Inserting a member anywhere before MAX shifts
/// every later value. PackageSubType_ClientTempPackage is pinned at 100, so a loop from 0 up to MAX
/// never reaches it.
/// </summary>
public enum PackageSubType
{
	PackageSubType_None	= 0,
	PackageSubType_Equip	,//	//装备包
	PackageSubType_Money	,//	//货币包
	PackageSubType_Common	,//	//共通道具包
	PackageSubType_Material,//		//素材包
	PackageSubType_Quest	,//		//任务道具包
	PackageSubType_ExtCommon,//		//共通道具扩展包
	PackageSubType_ExtMaterial ,//	//素材扩展包
	PackageSubType_StorCommon,//	//共通道具仓库
	PackageSubType_StorMaterial,//	//素材仓库
	PackageSubType_StorMoney,
	PackageSubType_ExtendStorCommon,//// //共通道具仓库扩展
	PackageSubType_ExtendStorMaterial,// 	//素材仓库扩展
	PackageSubType_ExtendEquip,//		//装备包扩展
	PackageSubType_BuyBack,//			//回购管理器
	PackageSubType_EquipWatch,//		//装备查看器
	PackageSubType_StorVIP,//			//VIP仓库
	PackageSubType_ExtendStorVIP,//	//VIP扩展
	PackageSubType_Wing,
	PackageSubType_WingStone,
	PackageSubType_DragonSoulStone,
	PackageSubType_DragonSoulStoneStore,
	PackageSubType_DragonSoulStoneEquip,
	PackageSubType_MAX,
    PackageSubType_ClientTempPackage = 100,
};

/// <summary>
/// Implicit numbering gives Equip 1, Money 2, Luggable 3, Stor 4 and Extend 5, and PackageType_MAX
/// is 6, one past the last real type.
/// </summary>
public enum PackageType
{
    PackageType_None = 0,
    PackageType_Equip,
    PackageType_Money,
    PackageType_Luggable,      //包裹
    PackageType_Stor,
    PackageType_Extend,
    PackageType_MAX,
};

/// <summary>
/// 服务器 dragon_config 配置表 pk_mode
/// </summary>
enum PkMode
{
	/// <summary>
	/// The enum has no access modifier, so it is internal. A public field, parameter or return type
	/// in another public type cannot use it without an inconsistent-accessibility compile error.
	/// Its explicit values keep each mode's number fixed even if members are reordered.
	/// </summary>
	PkMode_None = 0,
	PkMode_Peace = 1,
	PkMode_Team = 2,
	PkMode_Country = 3,
	PkMode_All = 4,
	PkMode_Max = 5,
};

public struct PlayMovieClientCmd
{
    public uint movie_id;
}
public enum PlayerAttrState
{
	/// <summary>
	/// Each value is a distinct power of two, so states can be combined with bitwise OR and tested
	/// with AND. For example, online plus friend is 1 | 8 = 9, and (9 &amp; 4) == 0 shows that the
	/// office bit is clear. Without a [Flags] attribute, ToString on 9 prints the number rather
	/// than member names, and since no member is 0, default(PlayerAttrState) names nothing.
	/// </summary>
	PlayerAttrState_IsOnline = 1,
	PlayerAttrState_Guild = 2,
	PlayerAttrState_Office = 4,
	PlayerAttrState_Friend = 8,
};

public enum PlayerAttributeType
{
    /// <summary>
    /// Values run without gaps from 0 to 16, so an integer cast to this enum is a named attribute
    /// only when 0 &lt;= value &lt;= 16.
    /// </summary>
    PlayerAttributeType_Null = 0,
    PlayerAttributeType_Country = 1,
    PlayerAttributeType_Race = 2,
    PlayerAttributeType_Role = 3,
    PlayerAttributeType_Sex = 4,
    PlayerAttributeType_Face = 5,
    PlayerAttributeType_Skin_Colour = 6,
    PlayerAttributeType_Hair = 7,
    PlayerAttributeType_Hair_Colour = 8,
    PlayerAttributeType_Eflag = 9,
    PlayerAttributeType_Hp_Max = 10,
    PlayerAttributeType_Hp = 11,
    PlayerAttributeType_Mp_Max = 12,
    PlayerAttributeType_Mp = 13,
    PlayerAttributeType_Level = 14,
    PlayerAttributeType_Exp = 15,
    PlayerAttributeType_Attack = 16,
};


public struct PlayerCounterData
{
    /// <summary>
    /// A pair of signed ints. The struct itself puts no limit on either field, so any int is
    /// accepted as a key.
    /// </summary>
    public int key;
    public int value;
}


public enum PlayerCounterDataType
{
    /// <summary>
    /// Guide slots follow GuideDataN = 999 + N, so GuideData1 is 1000 and GuideData10 is 1009. No
    /// member is 0, which is the value default(PlayerCounterDataType) holds.
    /// </summary>
    PlayerCounterDataType_GuideData1 = 1000,
    PlayerCounterDataType_GuideData2 = 1001,
    PlayerCounterDataType_GuideData3 = 1002,
    PlayerCounterDataType_GuideData4 = 1003,
    PlayerCounterDataType_GuideData5 = 1004,
    PlayerCounterDataType_GuideData6 = 1005,
    PlayerCounterDataType_GuideData7 = 1006,
    PlayerCounterDataType_GuideData8 = 1007,
    PlayerCounterDataType_GuideData9 = 1008,
    PlayerCounterDataType_GuideData10 = 1009,
};

public struct PlayerGameTimeTimerClientCmd
{
    /// <summary>
    /// This is a 64-bit unsigned field, so storing it in a uint would truncate it.
    /// </summary>
    public ulong game_time;
}
/// <summary>
/// dragon_config;
/// </summary>
enum PlayerInstanceStateType
{
	/// <summary>
	/// Internal, like PkMode. Implicit numbering gives None 0, Wait 1, Notice 2, Ready 3, Fight 4
	/// and Leave 5.
	/// </summary>
	PlayerInstanceState_None = 0,
	PlayerInstanceState_Wait,
	PlayerInstanceState_Notice,
	PlayerInstanceState_Ready,
	PlayerInstanceState_Fight,
	PlayerInstanceState_Leave
};

public struct PlayerMainData
{
    /// <summary>
    /// The first four fields are single bytes, so each is limited to 0..255. C# structs default to
    /// sequential layout, so if this struct is marshalled, its field order and widths fix the byte
    /// layout and must not be rearranged.
    /// </summary>
    public byte country;
    public byte race;
    public byte role;
    public byte sex;
    public uint hp_max;
    public uint hp;
    public uint rage_max;
    public uint rage;
    public uint level;
    public uint exp;
    public uint attack;
    public uint strength_max;
    public uint strength;
    /// <summary>
    /// These four stats are ushort, capping them at 65535, while hp, attack and the other stats use
    /// uint.
    /// </summary>
    public ushort crit;
    public ushort resist;
    public ushort vampire;
    public ushort anti;
    public uint power;
    public uint vip_level;
    public uint vip_exp;
}

public struct PlayerMeritPair
{
    public uint id;
    public uint merit;
}


public struct PlayerMoveFailClientCmd
{
    public Coordinate3D pos;
}

public struct PlayerMoveMentClientCmd
{
    public byte opcode;
    public uint pid;
    public uint flag;
    public ushort dir;
    public Coordinate3D pos;
}
public enum PlayerNameColor
{
    Name_white = 0,
    Name_black = 1,
    Name_red = 2,
}
enum PlayerPointType
{
    /// <summary>
    /// Internal and numbered from 1, so its default value 0 matches no point type.
    /// </summary>
    PlayerPointType_PkValue = 1,
    PlayerPointType_PkCredit = 2,
    PlayerPointType_CourageBadge = 3,
}

public struct PlayerPointValue
{
    /// <summary>
    /// An enum value such as PlayerPointType needs an explicit cast to be stored in this byte and
    /// another to be read back. Values 1..3 fit.
    /// </summary>
    public byte type;
    public uint value;
}


public enum PlayerPropertyScore
{
	/// <summary>
	/// Grades rise with the number, from C = 0 up to SS = 4, so a higher grade compares greater.
	/// Score near the end of the file runs the opposite way.
	/// </summary>
	PlayerPropertyScore_C = 0,
	PlayerPropertyScore_B = 1,
	PlayerPropertyScore_A = 2,
	PlayerPropertyScore_S = 3,
	PlayerPropertyScore_SS = 4,
};

public struct PlayerSelectClientCmd
{
    public uint charid;
}
/// <summary>
/// skills.xml角色技能按钮的状态，是否购买说明，是否已经配置
/// </summary>
public enum PlayerSkillSlotRefreshFlag
{
	/// <summary>
	/// Implicit numbering gives Login 0, Update 1 and ReplyUpdate 2, so Login is also the default
	/// value.
	/// </summary>
	PlayerSkillSlotRefreshFlag_Login = 0,
	PlayerSkillSlotRefreshFlag_Update,
	PlayerSkillSlotRefreshFlag_ReplyUpdate
};
//登陆登出、加载地图（包含切换场景）、动作
enum PlayerState
{
	/// <summary>
	/// Internal, with explicit values 0 to 7. PlayerStateChange reuses the PlayerState_ prefix for
	/// different numbers: its PlayerState_Death is 1, while 1 here is PlayerState_Read_CharList. A
	/// value must therefore be read through the enum it came from.
	/// </summary>
	PlayerState_Null					= 0,
	PlayerState_Read_CharList			= 1,	//读取角色列表数据
	PlayerState_Select					= 2,	//角色选择界面
	PlayerState_Create					= 3,	//角色创建界面
	PlayerState_Reg						= 4,	//等待注册角色进入场景
	PlayerState_Play					= 5,	//游戏中
	PlayerState_Unreg					= 6,	//等待角色反注册
	PlayerState_Change					= 7,	//换角中
};

public enum PlayerStateChange
{
	/// <summary>
	/// Implicit numbering gives None 0, Death 1, Relive 2, Offline 3, Online 4, Level 5 and Country
	/// 6.
	/// </summary>
	PlayerState_None = 0,
	PlayerState_Death	 ,
	PlayerState_Relive	 ,
	PlayerState_Offline	 ,
	PlayerState_Online	 ,
	PlayerState_Level	,
	PlayerState_Country	,
};

public struct PlayerStateChangeClientCmd
{
    public uint pid;
    /// <summary>
    /// Any PlayerStateChange value (0..6) fits in this ushort after a cast.
    /// </summary>
    public ushort state;
    public uint value;
}

public struct PlayerVerifyVerCmd
{
    public ushort game;
    public ushort zone;
    public uint version;
}

/// <summary>
    /// 玩家武器状态
    /// </summary>

    public enum PlayerWeaponState : uint
    {
        /// <summary>
        /// Backed by uint rather than int, so conversion to or from uint fields involves no sign
        /// change, and negative values cannot be represented.
        /// </summary>
        RestState = 0,//休息状态
        FightState = 1, //战斗状态
        LoginState = 2, //登录状态
    }

public struct ProceduDragonSoulStoneClientCmd
{
    public uint type;
}

public enum PropertyLineType
{
	/// <summary>
	/// Numbering starts at 1, and PL_Max = 4 is one past the last kind, so the three real kinds are
	/// 1..3 and 0 is not a member.
	/// </summary>
	PL_Text = 1,
	PL_Image = 2,
	PL_ImageAndText = 3,
	PL_Max = 4,
};

public struct QuestAwardRecord
{
    public uint id;
    public byte step;
    public byte level;
}
public struct QuestDailyInfoToClient
{
    public uint id;
    public ushort is_complete;
    public ushort is_over;
    public uint got_num;
    public uint param_1;
}
public struct QuestLegendRecord
{
    /// <summary>
    /// This id is a ushort (0..65535), narrower than the uint ids in the neighbouring quest
    /// structs, so assigning a uint id needs a cast that can truncate.
    /// </summary>
    public ushort id;
    public byte step;
    public byte goal_flag;
    public uint start_time;
}
public struct QuestLegendStarTarget
{
    /// <summary>
    /// type is a uint, so comparing it with an enum such as QuestLegendTargetType needs a cast.
    /// param_1 and param_2 are bare numbers whose meaning this struct does not fix.
    /// </summary>
    public uint type;//目标类型
    public uint param_1;
    public uint param_2;
}
public enum QuestLegendTargetType
{
    /// <summary>
    /// Explicit values run from 1 to 18 with no gaps and no zero member, so
    /// default(QuestLegendTargetType) is 0 and names no target.
    /// </summary>
    QuestLegendTargetType_WearDragonSoulByID = 1,
    QuestLegendTargetType_WearDragonSoulByType = 2,
    QuestLegendTargetType_WearDragonSoulByTypeOnly = 3,
    QuestLegendTargetType_WearDragonSoulNumLess = 4,
    QuestLegendTargetType_WearDragonSoulNum = 5,
    QuestLegendTargetType_UseTimeLess = 6,
    QuestLegendTargetType_UseTimeMore = 7,
    QuestLegendTargetType_UseTimeBetween = 8,
    QuestLegendTargetType_LiftLess = 9,
    QuestLegendTargetType_LiftMore = 10,
    QuestLegendTargetType_LiftBetween = 11,
    QuestLegendTargetType_OneDragonSoulLevelEqual = 12,
    QuestLegendTargetType_OneDragonSoulLevelMore = 13,
    QuestLegendTargetType_AllDragonSoulLevelMore = 14,
    QuestLegendTargetType_AllDragonSoulLevelMoreTimes = 15,
    QuestLegendTargetType_AllDragonSoulUseTimesLess = 16,
    QuestLegendTargetType_AllDragonSoulUseTimesMore = 17,
    QuestLegendTargetType_EveryDragonSoulUseTimesLess = 18,
};

/// <summary>
/// 显示在右上角的任务或者称号要用其他名称 QuestDefine.QuestStep = QuestStep
/// </summary>
public enum QuestStep
{
    /// <summary>
    /// Values 0..3 rise in the order NotGet, NotFinish, Finish, Over, so a step at or past
    /// finishing can be tested with step &gt;= QuestStep_Finish.
    /// </summary>
    QuestStep_NotGet = 0,
    QuestStep_NotFinish = 1,
    QuestStep_Finish = 2,
    QuestStep_Over = 3
}
/// <summary>
/// 目标类型
/// QuestManager.cs/QuestTargetType_Max
/// </summary>
public enum QuestTargetType
{
    /// <summary>
    /// Implicit numbering runs from BossLevel 1 through WorldLevel 8. QuestTargetType_Max is 9, one
    /// past the last target.
    /// </summary>
    QuestTargetType_None = 0,
    QuestTargetType_BossLevel,
    QuestTargetType_EquipBlend,
    QuestTargetType_GuildBoss,
    QuestTargetType_BraveMan,
    QuestTargetType_Gank,
    QuestTargetType_Ancient,
    QuestTargetType_WorldLevelEvery,
    QuestTargetType_WorldLevel,  //世界等级副本开启
    QuestTargetType_Max,
}
public struct QuestUseLegendScrollClientCmd
{
    public uint current_legend_quest_id;
    public uint new_legend_quest_id;
    public uint item_this_id;
}
/// <summary>
/// rusult 结果
/// </summary>
public enum QuestlegendTargetStatus
{
    /// <summary>
    /// Unknown is 0, so a zeroed status reads as unknown rather than as success or failure.
    /// </summary>
    QuestlegendTargetStatus_Unknown = 0,
    QuestlegendTargetStatus_Success = 1,
    QuestlegendTargetStatus_Fail = 2,
}

public enum QuestlegendTargetStatusCheckReason
{
    /// <summary>
    /// Values run 0..3. The member QuestlegendTargetStatus_UseDragonSoul (2) belongs to this enum
    /// despite its prefix, so it is written
    /// QuestlegendTargetStatusCheckReason.QuestlegendTargetStatus_UseDragonSoul. Value 2 of
    /// QuestlegendTargetStatus is Fail.
    /// </summary>
    QuestlegendTargetStatusCheckReason_IntoInstance = 0,
    QuestlegendTargetStatusCheckReason_TimeTick = 1,    //每分钟一次
    QuestlegendTargetStatus_UseDragonSoul = 2,          //使用某中龙灵
    QuestlegendTargetStatusCheckReason_SuccessInstance = 3,//通关副本
}

public enum RANKINGRANK
{
    /// <summary>
    /// This is the only enum here with negative values: Guild is -2 and Rank is -1, below
    /// RankingRank_Invaild at 0, which the int backing type allows.
    /// </summary>
    RankingRank_Guild = -2,
    RankingRank_Rank = -1,
    RankingRank_Invaild = 0,
}
public enum RANKINGTYPE
{
    /// <summary>
    /// Values are contiguous from 0 to 9. The members named Guild occupy 4..7, and RankingType_Max
    /// is 9, one past DragonTowerMaxLevel.
    /// </summary>
    RankingType_None = 0,
    RankingType_Level = 1,
    RankingType_Power = 2,
    RankingType_Arena = 3,

    RankingType_GuildLevel = 4,
    RankingType_GuildMoney = 5,
    RankingType_GuildGuild = 6,		//！！！只能在军团界面使用
    RankingType_GuildPerson = 7,	//！！！只能在个人界面使用
    RankingType_DragonTowerMaxLevel = 8,
    RankingType_Max = 9,
}
/// <summary>
/// 种族
/// </summary>
public enum Race : int
{
    /// <summary>
    /// Races start at 1, and Race_Num = 4 is one past Race_Beast, so there are three races. An
    /// array indexed by race value would need Race_Num slots, with index 0 left unused.
    /// </summary>
    Race_Human      = 1,
    Race_Cat        = 2,
    Race_Beast      = 3,
    Race_Num        = 4,
};

public struct RandomInstanceInfo
{
    /// <summary>
    /// map_id is a ushort, while count and max_count are bytes capped at 255.
    /// </summary>
    public ushort map_id;
    public byte count;
    public byte max_count;
}

public enum ReConnState
{
    /// <summary>
    /// Values are not contiguous (0, 1, 3, 5, 10). Casting 2, 4 or 6..9 gives a value that
    /// Enum.IsDefined rejects, so states cannot be stepped through by incrementing.
    /// </summary>
    None = 0,
    WaitNetSetup = 1,
    TryReConnectAccessServer = 3,
    RebuildGameState = 5,
    ReConnectFailed = 10,
};

public struct RefreshAttackSpeedDataClientCmd
{
    public SkillTarget entity;
    public uint attack_speed;
}
public struct RefreshCountItemClientCmd
{
    public uint thisid;
    public uint num;
}
public struct RefreshCurrentSelected
{
    public SkillTarget select_target;
}
public struct RefreshDragonSoulSkillClientCmd
{
    public ushort this_id;
    public uint type;
}
public struct RefreshItemDurableClientCmd
{
    public uint thisid;
    public byte durable;
}
public struct RefreshItemInlayClientCmd
{
    public uint thisid;
    /// <summary>
    /// The four holes are separate ushort fields rather than an array, so code that handles every
    /// hole must touch each field by name.
    /// </summary>
    public ushort hole1;
    public ushort hole2;
    public ushort hole3;
    public ushort hole4;
}
public struct RefreshLocationItemClientCmd
{
    public uint thisid;
    public ItemLocation loc;
}
public struct RefreshMoneyItemClientCmd
{
    /// <summary>
    /// num is a 64-bit ulong, the only one among the refresh structs, so narrowing it to uint can
    /// lose value.
    /// </summary>
    public ulong num;
    public ushort current_money;
    public byte pack_type;
    public byte money_kind;
}
public struct RefreshMoveSpeedDataClientCmd
{
    public SkillTarget entity;
    public uint move_speed;
}
public struct RefreshShopItemByTypeClientCmd
{
    public uint type;
}
public struct RefreshSkillSelectedInfoDataClientCmd
{
    public SkillTarget target;
    public SkillTarget caster;
    public ushort skill_id;
    public uint hp;
    public uint maxhp;
    public uint mp;
    public uint maxmp;
}
public struct RefreshSumClientCmd
{
    public uint id;
    public uint value;
    public uint flag;
}
/// <summary>
/// GroupUIDefine  define_32
/// </summary>
public enum RefreshType
{
    /// <summary>
    /// None (0) and RefreshType_Max (3) bracket the two real totals at 1 and 2.
    /// </summary>
    RefreshType_None = 0,
    RefreshType_SumRecharge = 1,		//当日充值总额
    RefreshType_SumConsume = 2,		 //当日消费总额
    RefreshType_Max = 3,
}
public enum ReleaseCenterType
{
	/// <summary>
	/// The three point modes take values 1..3. The self-offset modes follow value = 10 + distance
	/// in metres, so SelfOffset_3m is 13 and metres = value - 10. Values 4..9 are unused.
	/// </summary>
	ReleaseCenterType_Self = 1,		//施法者自己
	ReleaseCenterType_Target = 2,		//以选中目标为点
	ReleaseCenterType_Mouse = 3,		//以鼠标位置为点

	ReleaseCenterType_SelfOffset_0m = 10,	//施法者在朝向0m的点
	ReleaseCenterType_SelfOffset_1m = 11,	//施法者在朝向1m的点
	ReleaseCenterType_SelfOffset_2m = 12,	//施法者在朝向2m的点
	ReleaseCenterType_SelfOffset_3m = 13,	//施法者在朝向3m的点
	ReleaseCenterType_SelfOffset_4m = 14,	//施法者在朝向4m的点
	ReleaseCenterType_SelfOffset_5m = 15,	//施法者在朝向5m的点
	ReleaseCenterType_SelfOffset_6m = 16,	//施法者在朝向6m的点
	ReleaseCenterType_SelfOffset_7m = 17,	//施法者在朝向7m的点
	ReleaseCenterType_SelfOffset_8m = 18,	//施法者在朝向8m的点
	ReleaseCenterType_SelfOffset_9m = 19,	//施法者在朝向9m的点
	ReleaseCenterType_SelfOffset_10m = 20,	//施法者在朝向10m的点
}
public struct RelivePlayerDeathReliveClientCmd
{
    public uint tempid;
    public Coordinate3D pos;
}
public struct RelivePlayerToServerDeathReliveClientCmd
{
    public uint tempid;
    public byte relive_type;
}
public struct RemoveDartMapScreenClientCmd
{
    public uint dart_id;
}
public struct RemoveDataItemClientCmd
{
    public uint thisid;
    /// <summary>
    /// num here is a ushort, capping a removal at 65535, while SellClientCmd uses a uint count.
    /// </summary>
    public ushort num;
}
public struct RemoveFriendClientCmd
{
    public uint fid;
}

public struct RemoveLostMapScreenClientCmd
{
    public uint id;
}
public struct RemoveNpcMapScreenClientCmd
{
    public uint npc_id;
}
public struct RemovePlayerMapScreenClientCmd
{
    public uint pid;
}
public struct RemovePlayerTeamClientCmd
{
    public uint team_id;
    public uint pid;
}
public enum RemoveTeamateType
{
    RemoveTeamateType_None = 0,
    RemoveTeamateType_RandomInstance = 1,
}
public struct RepairClientCmd
{
    public uint thisid;
}
public struct ReplaceRefineDataClientCmd
{
    public uint item_thisid;
}
public struct RepondArenaInfoClientCmd
{
    public ArenaInfo info;
}
public struct RepondBuySomePackagesClientCmd
{
    public bool result;
}
public struct RepondDamoClientCmd
{

    public uint item_thisid;
    public bool result;
}
public struct RepondDeleteMailClientCmd
{
    public uint mail_id;
    public byte err_code;
}
public struct RepondFumoClientCmd
{
    public uint item_thisid;
    public bool result;
}
public struct RepondInstanceBoxClientCmd
{
    public uint group_id;
    public uint inst_box_id;
    public bool result;
}
public struct RepondJinjieClientCmd
{
    public uint item_thisid;
    public bool result;
}
public struct RepondLessRoleClientCmd
{
    public byte role;
}
public struct RepondTupoClientCmd
{
    public uint item_thisid;
    public bool result;
}
public struct RepondUseFusionClientCmd
{
    public uint item_thisid;
    public bool result;
}
public struct ReqPassword2SelectClientCmd
{
    public ushort retcode;
}
public struct RequestArenaRankListClientCmd
{
    public uint min;
    public uint max;
}
public struct RequestBidCastleClientCmd
{
    public uint castle_id;
    public uint bid_num;
}
public struct RequestBuyHonorItemClientCmd
{
    public byte idx;
}
public struct RequestClientMacTimeClientCmd
{
    public uint ip;
}
public struct RequestCreateInstHouseClientCmd
{
    public ushort instance_id;
}
public struct RequestDailyQuestPrise
{
    public uint id;
}
public struct RequestDamoClientCmd
{
    public uint item_thisid;
}
public struct RequestDeleteMailClientCmd
{
    public uint mail_id;
}
public struct RequestDragonSoulGiftClientCmd
{
    public ushort base_id;
}
public struct RequestEquipMergeClientCmd
{
    public uint equip_thisid;
    public uint attribute;
}
public struct RequestFightShadowCmd
{
    public uint m_char_id;
    public uint m_shadow_id;
}
public struct RequestFusionClientCmd
{
    public uint main_thisid;
    public uint vice_thisid;
}
public struct RequestGetMailItemClientCmd
{
    public uint mail_id;
}
public struct RequestGotoLookMemberClientCmd
{
    public uint member_id;
}
public struct RequestGuildInfoListClientCmd
{
    /// <summary>
    /// Both fields are ushort, so each ranges 0..65535.
    /// </summary>
    public ushort id;
    public ushort num;
}
public struct RequestGuildMemberClientCmd
{
    public uint pid;
}
public struct RequestHookonInstanceClientCmd
{
	public uint id;
	/// <summary>
	/// times is a byte (0..255) and sign is a bool. RespondHookonInstanceClientCmd also stores
	/// times as a byte.
	/// </summary>
	public byte times;
	public bool sign;
}
public struct RequestInstanceBoxClientCmd
{
    public uint group_id;
    public uint inst_box_id;
}
public struct RequestInstanceBoxGetStatusClientCmd
{
    public uint group_id;
}
public struct RequestIntoClientInstance
{
    public uint instance_id;
}
public struct RequestIntoGuildPvpInstanceClientCmd
{
    public uint castle_id;
}
public struct RequestIntoInstanceClientCmd
{
    public uint map_id;
}
public struct RequestItemChatClientCmd
{
    public uint item_id;
}
public struct RequestItemExchangeClientCmd
{
    public uint exchange_id;
}
/// <summary>
/// This struct has no access modifier, so it is internal, unlike the public request structs around
/// it. Public members elsewhere cannot expose it.
/// </summary>
struct RequestItemRefineClientCmd
{
    public uint item_thisid;
}
public struct RequestJoinInstHouseClientCmd
{
    public uint house_id;
}
public struct RequestLockInstHouseClientCmd
{
    public bool is_lock;
}
public struct RequestMailInfoClientCmd
{
    public uint mail_id;
}
public struct RequestMatchArenaClientCmd
{
    public byte type;
}
public struct RequestMergeAttributeClientCmd
{
    public uint equip_thisid;
}
public struct RequestOpenMultiGiftCmd
{
    public uint this_id;

    public uint num;
}
public struct RequestRandomNameClientCmd
{
    public ushort boy_or_girl;
}
public struct RequestRewardQuestPriseClientCmd
{
    public uint index;
}
public struct RequestSoloClientCmd
{
    public uint char_id;
}
public struct RequestStrengthenClientCmd
{
    public uint item_thisid;
}
public struct RequestTeamInstanceAutoMatchClientCmd
{
    public uint fb_id;
}
public struct RequestToRegionClientCmd
{
    public ushort map_id;
}
public struct RequestTupoClientCmd
{
    public uint item_thisid;
}
public struct RequestUseFusionClientCmd
{
    public uint item_thisid;
    public bool is_use;
}
public struct RequestVIPMergeAttributeClientCmd
{

    public uint equip_thisid;
}
public struct RequstQuitInstHouseClientCmd
{
    public uint house_id;
}
public struct ResErrorInfoGuildClientCmd
{
    public byte op_result;
}
public struct ResGuildOperateRequestClientCmd
{
    public byte type;
}
public enum ResHoldType
{
	/// <summary>
	/// Value 3 is skipped, so casting 3 yields no named member, and Scene stands alone at 4.
	/// </summary>
	ByTime		= 0,		///<按照命令时间长度执行  单位(秒)
	ForEver		= 1,		///<永久资源
	Discard		= 2,		///<无滚动物品，在静态物品释放后马上放回缓存池
	Scene		= 4,		///<属于场景资源范畴
};
public struct ResRemoveFriendClientCmd
{
    public uint fid;
}
public enum ResType
{
    /// <summary>
    /// The real kinds use 0..4 and invalid is 255. The backing type is int, so 255 is only a
    /// sentinel number, not a byte limit.
    /// </summary>
    prefab_none = 0,
    prefab_entity = 1,                          // 通用实体	
    prefab_effect = 2,                            ///特效
    prefab_ui = 3,                                ///UI
    ui_Web_image = 4,
    invalid = 255                                 ///无效类型 
}
public struct RespondEquipMergeClientCmd
{
    public byte result;
}
public struct RespondFirstNumClientCmd
{
    public bool first;
    public uint rech_num;
    public uint cons_num;
    public uint level_num;
}
public struct RespondHookonInstanceClientCmd
{
    public uint instance_id;
    public bool ret;
    public byte num;
    public byte times;
}
public struct RespondMergeAttributeClientCmd
{
    public uint attribute;
}
public struct RespondScoreGiftClientCmd
{
    public uint score;
    public uint time;
    public uint id;
    public byte first;
}
public struct RespondStarStoneClientCmd
{
    public bool frist;
}
public enum RespondUseActivation
{
	/// <summary>
	/// Success is 0 and every failure code 1..5 is nonzero, so a zero result alone means success.
	/// </summary>
	RespondUseActivation_success = 0,
	RespondUseActivation_package = 1,
	RespondUseActivation_used	= 2,
	RespondUseActivation_noexist = 3,
	RespondUseActivation_samegift = 4,
	RespondUseActivation_DB = 5,
};
public struct RespondUseActivationClientCmd
{
    /// <summary>
    /// result is a byte, so a code from an enum such as RespondUseActivation (0..5) must be cast
    /// before comparing.
    /// </summary>
    public byte result;
    public uint item_id;
}
public struct RespondVIPMergeAttributeClientCmd
{
    public uint attribute;
}
public struct ResponseItemOperation
{
    public bool m_isSuccess;
    public byte m_opType;
}
public struct ResponseItemOperationItemClientCmd
{
    public byte ret;
    public byte op_type;
    public uint base_id;
}
public struct ResultBuyHonorItemClientCmd
{
    public bool result;
}
public struct ResultCancleMatchArenaClientCmd
{
    public bool result;
}
public struct ResultGotoLookMemberClientCmd
{
    public uint member_id;
    public bool result;
}
public struct ResultImbuedClientCmd
{
    public uint equip_thisid;
    public ushort imbued_failure;
    public byte imbued_level;
}
public struct ResultItemRefineClientCmd
{
    public uint item_thisid;
    public byte result;
}
public struct ResultMatchArenaClientCmd
{
    public byte err_code;
}
public struct ResultMeltingClientCmd
{
    public uint equip_thisid;
    public ushort melting_failure;
    public byte melting_level;
    public uint attack;
    public uint hp;
}
public struct ResultSendMailClientCmd
{
    public byte err_code;
}
public struct RetArena3v3InfoClientCmd
{
    public uint total_times;
    public uint used_times;
}
public struct RetChargeOrderNumber
{
    /// <summary>
    /// order_number is a signed 64-bit long, the only long field among these structs, so it cannot
    /// be stored in a uint or int without loss.
    /// </summary>
    public uint product_id;
    public long order_number;
}
public struct RetChargeSumActivityInfo
{
    /// <summary>
    /// The fields come in groups of a flag, a got-flag and a current value: one group for charge
    /// and one for consume. The charge_sum_1 group adds a fourth field, charge_sum_1_max.
    /// </summary>
    public uint charge_sum_flag;
    public uint charge_sum_got_flag;
    public uint charge_sum_cur;

    public uint consume_sum_flag;
    public uint consume_sum_got_flag;
    public uint consume_sum_cur;

    public uint charge_sum_1_flag;
    public uint charge_sum_1_got_flag;
    public uint charge_sum_1_cur;
    public uint charge_sum_1_max;
}
public struct RetClientMacTimeClientCmd
{
    public ulong mac;
}
public struct RetComposeDragonSoulStoneClientCmd
{
    public uint ret;
}
public struct RetDragonBookEatBook
{
    public uint book_this_id;
    public uint new_book_this_id;
}
public struct RetDragonBookOnDragonEatBook
{
    public uint dragon_soul_this_id;
    public uint new_dragon_skill_book_this_id;
}
public struct RetDragonTowerResetClientCmd
{
    public uint reset_count;
}
public struct RetGuildInstanceCountCmd
{
    public uint count;
}
public struct RetHideBossTimesClientCmd
{
    public uint max_times;
    public uint used_times;
}
public struct RetLeftBuyStrengthCountClientCmd
{
    public uint count;
}
public struct RetLegendQuestNumClientCmd
{
    public uint have;
}
public struct RetMonthCardStoneInfoClientCmd
{
    public MonthCardRecord record;
}
public struct RetNewYearGiftStatus
{
    public uint have;
}
public struct RetNormalPernalTimesClientCmd
{
    public uint max_times;
	public uint used_times;
}
public struct RetPvpInstanceCountInfoClientCmd
{
    public uint add_honor_max_times;
    public uint added_honor_times;
}
public struct RetResetSkillLevelCost
{
    public uint reset_times;
    public uint item_id;
    public uint item_num;
}
public struct RetSacrificeDragonThings
{
    public uint total_stone_num;
    public uint stone_num;
}
public enum RetTeamInstanceAutoMatch
{
	/// <summary>
	/// Values are 1..3 with no zero member. RetTeamInstanceAutoMatchClientCmd stores its result as
	/// a uint, so compare after a cast.
	/// </summary>
	RetTeamInstanceAutoMatch_BeginMatch = 1,	//开始匹配，等待返回确认开启副本界面
	RetTeamInstanceAutoMatch_FAILEDMatch=2,		//匹配失败，退出匹配
	RetTeamInstanceAutoMatch_QuitMatch= 3,		//主动退出匹配
};
public struct RetTeamInstanceAutoMatchClientCmd
{
    public uint ret;
}
public struct RetTeamInstanceLeftCountClientCmd
{
    public uint can_into_flag;
    public uint got_prise_flag;
    public uint total_reset_times;
    public uint cur_reset_times;
}
public struct RetTodayAncientFieldInfoClientCmd
{
    public uint left_times;
}
public struct RetTranslateDragonSoulInfoClientCmd
{
    public uint player_id;
    public ushort this_id;
    public ushort base_id;
    public ushort time;
}
public struct RetUseHookonCardInstanceClientCmd
{
    public uint type;
    public uint left_count;
}
public struct RetUseStoneBuyHpInfoClientCmd
{
    public uint used_times;
    public uint free_times;
    public uint next_stone;
}
struct RetUseStoneBuyHpInstanceClientCmd
{
    public uint success;
}
public struct RetWellHisClientCmd
{
    public uint money_time;	    //花费金钱进入井口时间
    public uint money_times;	//花费金钱进入井口次数
    public uint stone_time;	    //花费钻石进入井口时间
    public uint stone_times;	//花费钻石进入井口次数
}
public struct ReturnMovieResultClientCmd
{
    public uint sign;
    public byte result;
}
public struct ReturnMyDragonTowerDataClientCmd
{
    public uint cur_level;
    public uint finished_level;
    public uint reset_count;
}
public struct ReturnReconnectLoginClientCmd
{
     public byte ret;
}
public enum Role : int
{
    /// <summary>
    /// Role_None is 0 and the seven roles are 1..7. Role_Num = 8 is one past the last role.
    /// </summary>
    Role_None       = 0,

    Role_Warrior    = 1,
    Role_Rabbi      = 2,
    Role_BloodMonster = 3,
    Role_Prophet =4,
    Role_Machinist=5,
    Role_Shooter=6,
    Role_BeastMaster=7,
    Role_Num        = 8,
};
/// <summary>
/// Role_Title.xml  \  Title.xml 除了Insten其他的都配了，小心使用
/// </summary>
public enum RoleTitleType
{
    /// <summary>
    /// 副本
    /// </summary>
    Instance,

    /// <summary>
    /// 排行榜
    /// </summary>
    RankList ,

    /// <summary>
    /// vip, mc
    /// </summary>
    VIP_Level,

    /// <summary>
    /// 战斗力
    /// </summary>
    AttackPower ,
    /// <summary>
    /// The four title kinds are numbered implicitly 0..3 (Instance 0, RankList 1, VIP_Level 2,
    /// AttackPower 3). Invalid is pinned at 100, so adding kinds before it does not move it.
    /// </summary>
    Invalid=100,
}
enum SPELL_STATE_ENUM
{
	/// <summary>
	/// Internal, with values 0..5. ES_NONE is 0, so a zeroed state reads as ES_NONE.
	/// </summary>
	ES_NONE					= 0,	// 技能结束状态
	ES_ENTER_SKILL_SPELL	= 1,	// 已经触发技能等待CD检查完毕即可

	ES_PRE_CAST				= 2,	// 技能前摇状态，已经选择技能并选择目标，但需要等待动画前摇结束即可
	ES_WAIT_PROGRESS		= 3,	// 技能前摇结束等待服务器回复状态
	ES_CASTING				= 4,	// 技能后摇状态
	ES_END					= 5,	// 终结状态
};

enum SceneEntryState
{
	/// <summary>
	/// Internal, with values 0..3, and SceneEntryState_MAX is 4, one past them.
	/// </summary>
	SceneEntryState_Normal	= 0,
	SceneEntryState_Death	= 1,
	SceneEntryState_Hide	= 2,
	SceneEntryState_Ghost	= 3,
	SceneEntryState_MAX		= 4,
};

public enum SceneEntryType
{
    /// <summary>
    /// Values fall in two blocks: 0..5 with SceneEntry_MAX 6 after them, then
    /// SceneEntry_ClientBegin at 100 followed by members 101..107. A test of value &gt;=
    /// SceneEntry_ClientBegin picks out the second block, so a new member must sit in the block it
    /// belongs to.
    /// </summary>
    SceneEntry_Invalid = 0,
    SceneEntry_Player = 1,
    SceneEntry_NPC = 2,
    SceneEntry_LostPackage = 3,
    SceneEntry_dart = 4,
    SceneEntry_Corpse = 5,          //尸体
    SceneEntry_MAX = 6,
	SceneEntry_ClientBegin = 100,
    SceneEntry_InstanceLostItem = 101,
    SceneEntry_UI = 102,           // 不在创建场景时遍历物件时创建的场景物件 只用于剧情操作的时候创建一个UI的显示
    SceneOperaActorEntity = 103,   // 客户端在剧情里创建自己的场景物件 它拥有服务器给的正常场景物件的特性
    SceneEntry_StoryNpc = 104,     // 剧情创建出来的Npc
    SceneEntry_MainPlayer = 105,    // 主角自己
    SceneEntry_EffectEntityAgent = 106, // EffectEntity的代理
    SceneEntry_DragonBaby = 107,   
}
/// <summary>
/// Receives a scene name as a string, so any method with a void(string) signature can be attached.
/// </summary>
public delegate void SceneLoaderOnSceneAessetLoaded (string sceneName);


/// <summary>
/// Internal. Implicit numbering gives 0..12 (Normal to Solo), then SceneType_Shadow restarts at
/// 100, so InstanceGroup is 101 through EMPTY at 106, and SceneType_MAX is 107. MAX is therefore
/// not a count of the twenty types before it.
/// </summary>
enum SceneType
{
    SceneType_Normal = 0,           //普通场景
    SceneType_InstancePersonal   ,  //单人组队副本场景
    SceneType_InstanceTeam       ,  //多人组队副本场景
    SceneType_PVP                ,  //pvp副本
    SceneType_DailyTask          ,  //日常副本
    SceneType_BountyTask         , //赏金副本
    SceneType_LegendaryTask      , //传奇副本
    SceneType_Guild              , //帮会副本
    SceneType_Ancient            , //远古遗迹
    SceneType_DragonTower        , //龙塔
    SceneType_GuildPVP           , //帮会战
    SceneType_PVP_3V3            , //3v3
    SceneType_Solo               , //单刷
    SceneType_Shadow = 100       , //镜像
    SceneType_InstanceGroup      , //套娃副本
    SceneType_Battlefield        , //战场
    SceneType_Boss               , //世界boss
    SceneType_InstanceRandom     , //随机副本
    SceneType_TheWorldFirst      , //天下第一
    SceneType_EMPTY              , //死亡之海
    SceneType_MAX                , //最大
};
public enum Score : int
{
	/// <summary>
	/// Grades are numbered best first: SSS 1, SS 2, S 3, A 4, B 5. A better score has a smaller
	/// number, the reverse of PlayerPropertyScore, and None (0) means no score.
	/// </summary>
	InstanceScore_None = 0,
	InstanceScore_SSS,
	InstanceScore_SS,
	InstanceScore_S,
	InstanceScore_A,
	InstanceScore_B,
};

public enum ScriptMsgType
{
	MsgType_Talk = 0,
	MsgType_Link = 1,
	MsgType_Quest = 2,

	MsgType_MAX = 3,
};
/// <summary>
/// 选择副本收益方式
/// </summary>
public struct SelectFuncScriptClientCmd
{
    public byte selectFunc; //1.经验；2.声望；3.副本掉落；
}
public struct SelectInstBuffAddClientCmd
{
    public byte select_idx;
}
public struct SelectPlayerEquip
{
    /// <summary>
    /// Each of the six slots appears twice, as an item field and a matching _qualitylevel field,
    /// all ushort. eflag is a single byte.
    /// </summary>
    public byte eflag;
    public ushort mainWeapon;
    public ushort clothes;
    public ushort ornament;
    public ushort ring;
    public ushort cuff;
    public ushort belt;
    public ushort mainWeapon_qualitylevel;
    public ushort clothes_qualitylevel;
    public ushort ornament_qualitylevel;
    public ushort ring_qualitylevel;
    public ushort cuff_qualitylevel;
    public ushort belt_qualitylevel;
}
public struct SelectTitleClientCmd
{
    public ushort select_id;
}
public struct SellClientCmd
{
    public uint thisid;
    public uint num;
}
/// <summary>
/// 游戏连接状态
/// </summary>
enum ServerState
{
    /// <summary>
    /// Internal. The states are 0..2, and ServerState_Max 3 is the bound.
    /// </summary>
    ServerState_None		= 0,		///<停服
	ServerState_Maintain	= 1 ,		///<维护
	ServerState_Available	= 2,		///<正常连接
	ServerState_Max			= 3 ,		
}
public enum ServerType
{
    None = 0,
    Platform,               //平台服务器
    AccessServer,           //接入服务器
}
public struct ServerZeroHourClockCmd
{
    public ushort dayOfYear;
}
public struct SetPackageGridPackageClientCmd
{
    public byte pack_type;
    public ushort num;
    public ushort max_num;
}
public struct SetSkillPointSkillClientCmd
{

    public byte op;

    public ushort skill_id;
}
public enum Sex : int
{
    /// <summary>
    /// Sexes start at 1, and Sex_Num = 3 is one past Sex_Female, so 0 is not a member.
    /// </summary>
    Sex_Male    = 1,
    Sex_Female	= 2,
    Sex_Num     = 3,
};
public struct Shadow
{
    public uint m_player_id;
    public uint m_config_id;
    public ShadowRankInfo m_rank_info;
}
public struct ShadowEquip
{
    /// <summary>
    /// Every field is a uint, so the _per fields hold whole numbers only.
    /// </summary>
    public uint m_id;
    public uint m_strength_level;
    public uint m_damo;
    public uint m_quality;
    public uint m_hp_per;
    public uint m_attack_per;
    public uint m_crit_per;
    public uint m_resist_per;
    public uint m_vampire_per;
    public uint m_anti_per;
    public uint m_dragon_hp_max_per;
    public uint m_dragon_attack_per;
}
/// <summary>
/// Takes no arguments and returns nothing, so a handler must get any context from captured
/// variables or other state.
/// </summary>
public delegate void ShakeCallback();
public struct ShiftSkillClientCmd
{
    public SkillTarget target;
    public Coordinate3D pos;

    public ushort dir;
}

public struct ShopItemNode
{
    public uint item_id;
    public uint item_num;
    public uint value;
}
enum ShopMoneyKind
{
	/// <summary>
	/// Internal, with Normal 0, Real 1 and ShopMoneyKind_Max 2 as the bound.
	/// </summary>
	ShopMoneyKind_Normal = 0,
	ShopMoneyKind_Real = 1,
	ShopMoneyKind_Max = 2
};
public enum ShopType
{
    /// <summary>
    /// The adventure shops follow value = 8 + N, so ShopType_Adventure1 is 9 and
    /// ShopType_Adventure20 is 28. None (0) is the default.
    /// </summary>
    None = 0,
    ShopType_Honor = 1,
    ShopType_1v1 = 2,
    ShopType_3v3 = 3,
    ShopType_Guild = 4,
    ShopType_Shadow = 5,
    ShopType_DragonTower = 6,
    ShopType_Black = 7,
    ShopType_Vip = 8,
    ShopType_Adventure1 = 9,
    ShopType_Adventure2 = 10,
    ShopType_Adventure3 = 11,
    ShopType_Adventure4 = 12,
    ShopType_Adventure5 = 13,
    ShopType_Adventure6 = 14,
    ShopType_Adventure7 = 15,
    ShopType_Adventure8 = 16,
    ShopType_Adventure9 = 17,
    ShopType_Adventure10 = 18,
    ShopType_Adventure11 = 19,
    ShopType_Adventure12 = 20,
    ShopType_Adventure13 = 21,
    ShopType_Adventure14 = 22,
    ShopType_Adventure15 = 23,
    ShopType_Adventure16 = 24,
    ShopType_Adventure17 = 25,
    ShopType_Adventure18 = 26,
    ShopType_Adventure19 = 27,
    ShopType_Adventure20 = 28
}

public enum ShowDragonSoulType
{
    /// <summary>
    /// All is 0, so the default value of this enum is ShowDragonSoulType_All.
    /// </summary>
    ShowDragonSoulType_All = 0,
    ShowDragonSoulType_Attack = 1,
    ShowDragonSoulType_Defend = 2,
    ShowDragonSoulType_Balance = 3,
}

/// <summary>
/// The handler receives the loaded UnityEngine.Texture and an argument typed only as object, which
/// it must cast back to the type that was supplied.
/// </summary>
public delegate void SingleTextureLoaded(UnityEngine.Texture tex, object user_data);


public enum SkillCastAutoLockMode
{
    /// <summary>
    /// None (0) is the default, and the four lock modes take 1..4.
    /// </summary>
    None = 0,
    FaceToTarget = 1,
    RunToTarget = 2,
    RushToTarget = 3,
    BlinkToTarget = 4,
}

public enum SkillCastAutoLockResult
{
    /// <summary>
    /// Pending is 0, so a zeroed result reads as pending until it is set to Succeed or LostTarget.
    /// </summary>
    Pending = 0,
    Succeed = 1,
    LostTarget = 2,
}
public enum SkillEffectType
{
    /// <summary>
    /// Inbuff is 0 and Debuff is 1, so the default value is SkillEffectType_Inbuff.
    /// </summary>
    SkillEffectType_Inbuff = 0,
    SkillEffectType_Debuff = 1,
}
