/// <summary>
/// Byte command codes 11 to 35 for arena and 3v3 team messages, each one higher than the one
/// before.
/// </summary>
public static class battlefield_command
{
	/// <summary>
	/// Numbering starts at 11, so values 0 to 10 are unassigned in this class.
	/// </summary>
	public const byte REQUEST_ARENA_INFO_CLIENTCMD_C = 11;

	public const byte REPOND_ARENA_INFO_CLIENTCMD_S = 12;

	public const byte REQUEST_MATCH_ARENA_CLIENTCMD_C = 13;

	public const byte RESULT_MATCH_ARENA_CLIENTCMD_S = 14;

	public const byte REQUEST_CANCLE_MATCH_ARENA_CLIENTCMD_C = 15;

	public const byte RESULT_CANCLE_MATCH_ARENA_CLIENTCMD_S = 16;

	public const byte REQUEST_ARENA_RANK_LIST_CLIENTCMD_C = 17;

	public const byte REPOND_ARENA_RANK_LIST_CLIENTCMD_S = 18;

	public const byte SYNC_ARENA_OUTCOME_CLIENTCMD_S = 19;

	public const byte SYNC_LAST_OVER_WAIT_TIME_CLIENTCMD_S = 20;

	/// <summary>
	/// From 21 to 30, each _C code is followed by its RET_ partner at the next value, for example
	/// 21 create and 22 its return.
	/// </summary>
	public const byte ARENA_3V3_CREATE_TEAM_CLIENTCMD_C = 21;

	public const byte RET_ARENA_3V3_CREATE_TEAM_CLIENTCMD_S = 22;

	public const byte ARENA_3V3_DISMISS_TEAM_CLIENTCMD_C = 23;

	public const byte RET_ARENA_3V3_DISMISS_TEAM_CLIENTCMD_S = 24;

	public const byte ARENA_3V3_LEAVE_TEAM_CLIENTCMD_C = 25;

	public const byte RET_ARENA_3V3_LEAVE_TEAM_CLIENTCMD_S = 26;

	public const byte ARENA_3V3_BEGIN_MATCH_CLIENTCMD_C = 27;

	public const byte RET_ARENA_3V3_BEGIN_MATCH_CLIENTCMD_S = 28;

	public const byte ARENA_3V3_END_MATCH_CLIENTCMD_C = 29;

	public const byte RET_ARENA_3V3_END_MATCH_CLIENTCMD_S = 30;

	public const byte ARENA_3V3_INVITE_CLIENTCMD_C = 31;

	public const byte CLIENT_RES_INVITE_ARENA_3V3_CLIENT_CMD_C = 32;

	public const byte ARENA_3V3_TEAM_CLIENTCMD_S = 33;

	/// <summary>
	/// Values 34 and 35 repeat those of GET_ACTIVENESS_INFO_CLIENTCMD_C and
	/// RET_ACTIVENESS_INFO_CLIENTCMD_C in activity_command, so the value alone cannot identify
	/// these constants.
	/// </summary>
	public const byte GET_ARENA_3V3_INFO_CLIENTCMD_C = 34;

	public const byte RET_ARENA_3V3_INFO_CLIENTCMD_S = 35;
}
