/// <summary>
/// Gives numeric identifiers as compile-time constants, grouped into static classes, with a few
/// size and limit values mixed in. There are no methods and no state; callers only read the
/// constants. Command values are bytes, so each fits in 0–255. Each value is unique within its
/// class but reused across classes: 3 is in both move_command and package_command. A number
/// therefore means something only together with its class. Limits are int or uint, and several of
/// them exceed the byte range.
/// </summary>
public static class map_screen_command
{
	/// <summary>
	/// Because C# const values are copied into every referencing assembly at compile time, changing
	/// any number in this file only takes effect where that code is rebuilt. map_screen_command
	/// runs 1 to 15 with no gaps.
	/// </summary>
	public const byte BATCH_REMOVE_PLAYER_SCREEN_PLAYERCMD_S = 1;

	public const byte REMOVE_PLAYER_MAPSCREEN_PLAYERCMD_S = 2;

	public const byte ADD_PLAYER_MAPSCREEN_CLIENTCMD_S = 3;

	public const byte BATCH_ADD_PLAYER_MAPSCREEN_CLIENTCMD_S = 4;

	public const byte ADD_MAP_MAPSCREEN_CLIENTCMD_S = 5;

	public const byte ADD_NPC_MAPSCREEN_CLIENTCMD_S = 6;

	public const byte REMOVE_NPC_MAPSCREEN_CLIENTCMD_S = 7;

	public const byte BATCH_REMOVE_NPC_MAPSCRREN_CLIENTCMD_S = 8;

	public const byte BATCH_ADD_NPC_MAPSCREEN_CLIENTCMD_S = 9;

	public const byte ADD_LOST_MAPSCREEN_CLIENTCMD_S = 10;

	public const byte REMOVE_LOST_MAPSCREEN_CLIENTCMD_S = 11;

	public const byte BATCH_REMOVE_LOST_MAPSCRREN_CLIENTCMD_S = 12;

	public const byte BATCH_ADD_LOST_MAPSCREEN_CLIENTCMD_S = 13;

	public const byte ADD_DART_MAPSCREEN_CLIENTCMD_S = 14;

	public const byte REMOVE_DART_MAPSCREEN_CLIENTCMD_S = 15;
}

/// <summary>
/// Values start at 3 and skip 4, so 1, 2 and 4 are free here; every value from 5 to 17 is taken.
/// </summary>
public static class move_command
{
	public const byte PLAYER_MOVE_FAIL_CLIENTCMD_S = 3;

	public const byte NPC_SHIFT_MOVE_CLIENTCMD_S = 5;

	public const byte NPC_MOVEMENT_CLIENTCMD_S = 6;

	public const byte PLAYER_MOVEMENT_CLIENTCMD_CS = 7;

	public const byte NPC_CHANGEDIR_CLIENTCMD_S = 8;

	public const byte DEBUG_MOVE_CLIENTCMD_CS = 9;

	public const byte BATCH_NPC_MOVE_CLIENTCMD_S = 10;

	public const byte CROSS_OK_CLIENTCMD_S = 11;

	public const byte STOP_AUTOMOVE_CLIENTCMD_S = 12;

	public const byte SYNC_TOREGION_LIST_CLIENTCMD_S = 13;

	public const byte REQUEST_TOREGION_CLIENTCMD_C = 14;

	public const byte REQUEST_TO_PVP_CLIENTCMD_C = 15;

	public const byte PLAYER_ACTION_BROADCAST_C = 16;

	public const byte REQUEST_GOTO_MAJOY_CITY_CLIENTCMD_C = 17;
}

/// <summary>
/// Three values, 1 to 3, contiguous.
/// </summary>
public static class package_command
{
	public const byte SORT_PACKAGE_CLIENTCMD_CS = 1;

	public const byte SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S = 2;

	public const byte OPERATE_STOR_PACKAGE_CLIENTCMD_SC = 3;
}

/// <summary>
/// Runs from 1 to 35 but leaves 17 and 22 unused, so those two numbers are free within this class.
/// </summary>
public static class player_data_command
{
	public const byte UPDATE_PLAYER_MAIN_DATA_CLIENTCMD_S = 1;

	public const byte UPDATE_HM_MP_DATA_CLIENTCMD_S = 2;

	public const byte UPDATE_L_E_DATA_CLIENTCMD_S = 3;

	public const byte UPDATE_SYS_SET_DATA_CLIENTCMD_CS = 4;

	public const byte UPDATE_CLIENT_CONFIG_DATA_CLIENTCMD_CS = 5;

	public const byte REFRESH_SELECTED_INFO_DATA_CLIENTCMD_S = 6;

	public const byte REFRESH_SKILL_SELECTED_INFO_DATA_CLIENTCMD_S = 7;

	public const byte UPDATE_SKILL_HM_MP_DATA_CLIENTCMD_S = 8;

	public const byte REFRESH_MOVE_SPEED_DATA_CLIENTCMD_S = 9;

	public const byte REFRESH_ATTACK_SPEED_DATA_CLIENTCMD_S = 10;

	public const byte UPGRADE_PLAYER_DATA_CLIENTCMD_C = 11;

	public const byte PLAYER_NAME_COLOR_SWITCH_CLIENTCMD_S = 12;

	public const byte PLAYER_PK_VALUE_CHANGE_CLIENTCMD_S = 13;

	public const byte PLAYER_PK_CREDIT_CHANGE_CLIENTCMD_S = 14;

	public const byte PLAYER_STATE_CHANGE_CLIENTCMD_S = 15;

	public const byte NOTIFY_NEW_PLAYER_DATA_CLIENTCMD_S = 16;

	public const byte WATCH_OTHER_CROSS_DATA_CLIENTCMD_C = 18;

	public const byte BEWATCH_PLAYER_DATA_CLIENTCMD_C = 19;

	public const byte POINT_PLAYER_DATA_CLIENT_CS = 20;

	public const byte REFRESH_CURRENT_SELECTED_S = 21;

	public const byte ATTIBUTE_CLIENTCMD_S = 23;

	public const byte MSG_BOX_CLIENTCMD_S = 24;

	public const byte CLIENT_INTOSCNEE_PLAYERDATA_CLIENTCMD_C = 25;

	public const byte COLLECT_INFO_CLIENTCMD_S = 26;

	public const byte ADD_COLLECT_CLIENTCMDS_S = 27;

	public const byte UPDATE_STRENGTH_DATA_CLIENTCMD_S = 28;

	public const byte UPDATE_PLAYER_COUNTER_DATA_CLIENTCMD_CS = 29;

	public const byte UPDATE_VIP_CLIENTCMD_S = 30;

	public const byte GET_VIP_GIFT_CLIENTCMD_C = 31;

	public const byte GET_VIP_INFO_CLIENTCMD_C = 32;

	public const byte GET_VIP_DAILY_GIFT_CLIENTCMD_C = 33;

	public const byte GET_LEVEL_UP_TIME_CLIENTCMD_C = 34;

	public const byte RET_LEVEL_UP_TIME_CLIENTCMD_S = 35;
}

/// <summary>
/// Numbering starts at 30 rather than 1, so 30 to 35 here coincide with the last
/// player_data_command values. The two sets stay apart only while each value is read together with
/// its class.
/// </summary>
public static class quest_command
{
	public const byte REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S = 30;

	public const byte RET_REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S = 31;

	public const byte REQUEST_DAILY_QUEST_PRISE_CLIENTCMD_S = 32;

	public const byte REQUEST_LEGEND_QUEST_CLIENTCMD_S = 33;

	public const byte RET_REQUEST_LEGEND_QUEST_CLIENTCMD_S = 34;

	public const byte REQUEST_LEGEND_QUEST_NUM_CLIENTCMD_S = 35;

	public const byte RET_LEGEND_QUEST_NUM_CLIENTCMD_S = 36;

	public const byte GET_LEGEND_QUEST_PRISE_CLIENTCMD_S = 37;

	public const byte REQUEST_REWARD_QUEST_CLIENTCMD_S = 38;

	public const byte REQUEST_REWARD_QUEST_PRISE_CLIENTCMD_S = 39;

	public const byte RET_REQUEST_REWARD_QUEST_CLIENTCMD_S = 40;

	public const byte REFRESH_REWARD_QUEST_CLIENTCMD_S = 41;

	public const byte LOCK_REWARD_QUEST_CLIENTCMD_S = 42;

	public const byte UPDATE_LEGEND_QUEST_TARGET_STATUS_CLIENTCMD_S = 43;

	public const byte QUEST_USE_LEGEND_SCROLL_CLIENTCMD_S = 44;

	public const byte CONFIRM_USE_LEGEND_SCROLL_CLIENTCMD_S = 45;

	public const byte PLAY_MOVIE_CLIENTCMD_S = 46;

	public const byte FINISH_PLAY_MOVIE_CLIENTCMD_CSC = 47;
}

/// <summary>
/// Holds a uint limit, not a command id; comparing it with a signed int makes C# widen both
/// operands to long.
/// </summary>
public static class quest_define
{
	public const uint QUEST_LEGEND_LEVEL_MAX = 4u;
}

/// <summary>
/// Two values, 1 and 2.
/// </summary>
public static class ranking_command
{
	public const byte GET_RANKING_CLIENTCMD_C = 1;

	public const byte RET_RANKING_CLIENTCMD_S = 2;
}

/// <summary>
/// Six values, 1 to 6, contiguous.
/// </summary>
public static class script_command
{
	public const byte CLICK_ENTITY_SCRIPT_CLIENTCMD_CS = 1;

	public const byte SAYMSG_SCRIPT_CLIENTCMD_S = 2;

	public const byte SELECTFUNC_SCRIPT_CLIENTCMD_C = 3;

	public const byte CANCEL_SELECTME_SCRIPT_CLIENTCMD_CS = 4;

	public const byte COMMON_CMD_SCRIPT_CLIENTCMD_S = 5;

	public const byte RETURN_MOVIE_RESULT_CLIENTCMD_C = 6;
}

/// <summary>
/// A uint limit of 1024 rather than a byte id, so it lies outside the range the command classes
/// use.
/// </summary>
public static class script_define
{
	public const uint MAX_SCRIPT_MSG = 1024u;
}

/// <summary>
/// Runs from 1 to 16 with 7 unused.
/// </summary>
public static class select_command
{
	public const byte PLAYER_LIST_SELECT_CLIENTCMD_S = 1;

	public const byte CREATE_SELECT_CLIENTCMD_C = 2;

	public const byte PLAYER_SELECT_CLIENTCMD_C = 3;

	public const byte CHECKNAME_SELECT_CLIENTCMD_C = 4;

	public const byte DELETE_SELECT_CLIENTCMD_C = 5;

	public const byte RETURN_DELETE_SELECT_CLIENTCMD_S = 6;

	public const byte BACKSELECT_SELECT_CLIENTCMD_C = 8;

	public const byte REQ_PASSWORD2_SELECT_CLIENTCMD_S = 9;

	public const byte RETURN_PASSWORD2_SELECT_CLIENTCMD_C = 10;

	public const byte LOGIN_STEP_SELECT_CLIENTCMD_S = 11;

	public const byte CREATE_ERROR_SELECT_CLIENTCMD_S = 12;

	public const byte REQUEST_RANDOM_NAME_CLIENTCMD_C = 13;

	public const byte REPOND_RANDOM_NAME_CLIENTCMD_S = 14;

	public const byte REQUEST_LESS_ROLE_CLIENTCMD_C = 15;

	public const byte REPOND_LESS_ROLE_CLIENTCMD_S = 16;
}

/// <summary>
/// Sixteen values, 1 to 16, contiguous.
/// </summary>
public static class shadow_command
{
	public const byte REQUEST_FIGHT_SHADOWCMD_C = 1;

	public const byte RET_REQUEST_FIGHT_SHADOWCMD_S = 2;

	public const byte GET_RANK_SHADOWCMD_C = 3;

	public const byte RET_RANK_SHADOWCMD_S = 4;

	public const byte GET_RANDOM_RANK_SHADOWCMD_C = 5;

	public const byte RET_RANDOM_RANK_SHADOWCMD_S = 6;

	public const byte FINISH_FIGHT_SHADOWCMD_C = 7;

	public const byte FIGHT_RESULT_SHADOWCMD_S = 8;

	public const byte GET_ACHIEVEMENT_INFO_SHADOWCMD_C = 9;

	public const byte RET_ACHIEVEMENT_INFO_SHADOWCMD_S = 10;

	public const byte GET_ACHIEVEMENT_PRISE_SHADOWCMD_C = 11;

	public const byte GET_TIMES_LIMIT_SHADOWCMD_C = 12;

	public const byte RET_TIMES_LIMIT_SHADOWCMD_S = 13;

	public const byte BUY_SHADOW_INSTANCE_TIMES_SHADOWCMD_C = 14;

	public const byte GET_SHADOW_DETAIL_INFO_SHADOWCMD_C = 15;

	public const byte RET_SHADOW_DETAIL_INFO_SHADOWCMD_S = 16;
}

/// <summary>
/// Twenty-one values, 1 to 21, contiguous.
/// </summary>
public static class shop_command
{
	public const byte BUY_CLIENTCMD_C = 1;

	public const byte SELL_CLIENTCMD_C = 2;

	public const byte REPAIR_CLIENTCMD_C = 3;

	public const byte REPAIRALL_CLIENTCMD_C = 4;

	public const byte BUY_BACK_CLIENTCMD_C = 5;

	public const byte OPEN_SHOP_CLIENTCMD_S = 6;

	public const byte OPEN_MALL_CLIENTCMD_S = 7;

	public const byte BUY_MALL_CLIENTCMD_C = 8;

	public const byte BUY_FAIL_MALL_CLIENTCMD_S = 9;

	public const byte OPEN_TOKEN_SHOP_CLIENTCMD_C = 10;

	public const byte OPEN_HONOR_SHOP_CLIENTCMD_C = 11;

	public const byte REPOND_HONOR_SHOP_CLIENTCMD_S = 12;

	public const byte REQUEST_BUY_HONOR_ITEM_CLIENTCMD_C = 13;

	public const byte RESULT_BUY_HONOR_ITEM_CLIENTCMD_S = 14;

	public const byte REQUEST_SELL_SOME_ITEM_CLIENTCMD_C = 15;

	public const byte REQUEST_BUY_SOME_PACKAGES_CLIENTCMD_C = 16;

	public const byte REPOND_BUY_SOME_PACKAGES_CLIENTCMD_S = 17;

	public const byte GET_SHOP_INFO_BY_TYPE_CLIENTCMD_C = 18;

	public const byte RET_SHOP_INFO_BY_TYPE_CLIENTCMD_S = 19;

	public const byte BUY_ITEM_BY_TYPE_CLIENTCMD_C = 20;

	public const byte REFRESH_SHOP_ITEM_BY_TYPE_CLIENT_C = 21;
}

/// <summary>
/// 1 to 12 are contiguous, then 22, 27 and 30 to 37 follow. Within this class 13 to 21, 23 to 26,
/// 28 and 29 are free. The highest value, 37, still fits a byte.
/// </summary>
public static class skill_command
{
	public const byte FRESH_STATEICOLIST_SKILL_CLIENTCMD_S = 1;

	public const byte CANCEL_STATEICOLIST_SKILL_CLIENTCMD_CS = 2;

	public const byte SET_STATE_SKILL_CLIENTCMD_S = 3;

	public const byte CLEAR_STATE_SKILL_CLIENTCMD_S = 4;

	public const byte REFRSH_SKILL_SKILL_CLIENTCMD_S = 5;

	public const byte ATTACK_SKILL_CLIENTCMD_C = 6;

	public const byte RET_ATTACK_SKILL_CLIENTCMD_S = 7;

	public const byte ATTACK_RESULT_SKILL_CLIENTCMD_S = 8;

	public const byte EFFECT_STATE_SKILL_CLIENTCMD_S = 9;

	public const byte STUDY_NORMAL_SKILL_CLIENTCMD_C = 10;

	public const byte SET_SKILLPOINT_SKILL_CLIENTCMD_C = 11;

	public const byte SHIFT_SKILL_CLIENTCMD_S = 12;

	public const byte UPDATE_NINEHP_SKILL_CLIENTCMD_S = 22;

	public const byte RES_BE_ATTACKED_EFFECT_S = 27;

	public const byte REFRESH_SKILL_SLOT_CS = 30;

	public const byte UPDATE_SKILLPOINT_SKILL_CLIENTCMD_S = 31;

	public const byte NEW_ATTACK_SKILL_CLIENTCMD_CS = 32;

	public const byte NEW_SUB_ATTACK_SKILL_CLIENTCMD_C = 33;

	public const byte UPDATE_BOOL_STATUS_CLIENTCMD_S = 34;

	public const byte RESET_SKILL_LEVEL_CLIENTCMD_C = 35;

	public const byte GET_RESET_SKILL_LEVEL_COST_CLIENTCMD_C = 36;

	public const byte RET_RESET_SKILL_LEVEL_COST_CLIENTCMD_S = 37;
}

/// <summary>
/// A uint count of 4, kept apart from the byte ids in skill_command.
/// </summary>
public static class skill_define
{
	public const uint SKILL_SHORTCUTKEY_NUM = 4u;
}

/// <summary>
/// Values are sparse: 1 to 3, 15, 16, 27, 28, 30 and 31. Any other number up to 255 is free in this
/// class.
/// </summary>
public static class team_command
{
	public const byte ADD_MEMBER_TEAM_CLIENTCMD_S = 1;

	public const byte ADD_MEMBER_LIST_TEAM_CLIENTCMD_S = 2;

	public const byte REMOVE_PLAYER_TEAM_CLIENTCMD_S = 3;

	public const byte SYN_CHANGE_HP_TEAM_CLIENTCMD_S = 15;

	public const byte SYN_CHANGE_DRAGON_SOUL_TEAM_CLIENTCMD_S = 16;

	public const byte SCENE_TEAMINFO_LIST_CLIENTCMD_S = 27;

	public const byte SCENE_TEAMINFO_LIST_CLIENTCMD_C = 28;

	public const byte SYNC_TEAM_MEMBER_OFFLINE_CLIENTCMD_S = 30;

	public const byte SYNC_TEAM_MEMBER_INFO_CLIENTCMD_S = 31;
}

/// <summary>
/// These are int rather than byte because several exceed 255, for example MAX_CHATINFO at 5000 and
/// MAX_ACCESSUSER at 4000.
/// </summary>
public static class type_define
{
	public const int MAX_PATH = 260;

	public const int MAX_NAMESIZE = 32;

	public const int MAX_ACCNAMESIZE = 48;

	public const int MAX_MACSIZE = 64;

	public const int MAX_IP_LENGTH = 33;

	public const int MAX_ACCESSUSER = 4000;

	public const int MAX_PASSWORD = 32;

	public const int MAX_UTG_ACCIDSIZE = 64;

	public const int MAX_UTG_PASSWORD = 16;

	public const int MAX_NUMPASSWORD = 32;

	public const int MAX_KEY_SIZE = 256;

	public const int MAX_MAIL_TEXTSIZE = 512;

	public const int MAX_CHATINFO = 5000;

	/// <summary>
	/// SYS_SET_SIZE and CLIENT_CONFIG_SIZE share the value 2048 but are separate constants, so
	/// changing one leaves the other as it is.
	/// </summary>
	public const int SYS_SET_SIZE = 2048;

	public const int CLIENT_CONFIG_SIZE = 2048;

	public const int MAX_PATROL = 1024;

	public const int MAX_ACTIVATION_KEY = 20;

	public const int MAX_GUILD_DESC_SIZE = 128;

	public const int GUILD_SHOP_ITEM_NUM = 8;

	/// <summary>
	/// DRAGON_SOUL_EQUIP_STONE_MAX_NUM, INSTANCE_HOUSE_MEMBER_MAX_NUM and MAX_GUILDPVP_BID are
	/// small counts (4, 3 and 2) next to the larger sizes above; each is independent of the others.
	/// </summary>
	public const int DRAGON_SOUL_EQUIP_STONE_MAX_NUM = 4;

	public const int INSTANCE_HOUSE_MEMBER_MAX_NUM = 3;

	public const int MAX_GUILDPVP_BID = 2;
}

/// <summary>
/// Seven byte values from 1 to 7, followed by two uint members of a different kind.
/// </summary>
public static class vip_command
{
	public const byte VIP_INFO_CLIENTCMD_S = 1;

	public const byte TRANSMIT_VIP_CLIENT_C = 2;

	public const byte GET_ITEMS_VIP_CLIENT_C = 3;

	public const byte GET_MONEY_VIP_CLIENT_C = 4;

	public const byte STATE_VIP_CLIENT_S = 5;

	public const byte OPEN_STORE_VIP_C = 6;

	public const byte SPEED_UP_ONHOOK_VIP_CLIENT_C = 7;

	/// <summary>
	/// Both uint members, 9999 and 1211, are above 255, so they cannot be confused with the byte
	/// values in this class. They are not part of the 1 to 7 command sequence.
	/// </summary>
	public const uint VIP_TRANMIC_NPC_ID = 9999u;

	public const uint VIP_STORE_NPC_ID = 1211u;
}
