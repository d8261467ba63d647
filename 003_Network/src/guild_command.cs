/// <summary>
/// Maps guild messages to one-byte codes numbered 1 through 53 with no gaps or repeats, and up to
/// 49 each has its meaning in the comment below it. Many messages come as a request followed by its
/// reply at the next number, as with 18 and 19, 22 and 23, or 28 and 29. Because each value is a
/// const byte, it is fixed into calling code when that code is compiled. A changed number therefore
/// reaches callers only after they are rebuilt, and it must still match the number the other end of
/// the connection uses for the same message.
/// </summary>
public static class guild_command {
	//从proto_guild.h 建出来的

	public const byte RES_GUILD_OPERATE_REQUEST_CLIENTCMD_S = 1;
	//返回这次操作请求 

	public const byte CREATE_GUILD_CLIENTCMD_C = 2;
	//创建帮会，一次一个玩家请求

	public const byte INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C = 3;
	//创建帮会时用，玩家邀请其他玩家或者玩家申请入帮

	public const byte INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_S = 4;
	//被邀请方 或者申请帮会成员对象方

	public const byte INVITE_OR_ASK_BYNAME_GUILD_CLIENTCMD_C = 5;
	//玩家通过知道名字邀请或者申请

	public const byte CLINET_RES_GUILD_CLIENTCMD_C = 6;
	//客户答复 被邀者/或者帮主 审核申请操作  

	public const byte CHANGE_LEADER_GUILD_CLIENTCMD_C = 7;
	//帮主转让

	public const byte CHANGE_LEADER_GUILD_CLIENTCMD_SC = 8;
	//服务器到客户端，帮主转让玩家是否同意。 如果超过指定时间就作为不同意处理，然后通知申请方

	public const byte KICK_OUT_GUILD_CLIENTCMD_C = 9;
	//帮主，副帮主踢出某玩家 

	public const byte LEAVE_PLAYER_GUILD_CLIENTCMD_C = 10;
	//玩家离开帮会

	public const byte UPDATE_GUILD_INFO_CLIENTCMD_C = 11;
	//帮主，副帮主 更新 帮会介绍，帮会宣战，帮会允许公告

	public const byte UPDATE_GUILD_MEMBER_INFO_CLIENTCMD_C = 12;
	//职位变化，对其他不变的项无影响

	public const byte GUILD_MEMBER_UPDATE_CLIENTCMD_S = 13;
	//玩家上线，，通知其他成员刷新数据，一次一个成员 

	public const byte DESTROY_GUILD_CLIENTCMD_SC = 14;
	//当列表中人数小于三个时，帮会解散

	public const byte RES_ERROR_INFO_GUILD_CLIENTCMD_S = 15;
	//错误处理

	public const byte REQUEST_GUILD_MEMBER_CLIENTCMD_C = 16;
	//请求玩家帮会数据明细 

	public const byte GUILD_MEMBER_CLIENTCMD_S = 17;
	//帮会玩家个人数据明细返回

	public const byte REQUEST_GUILD_MEMBER_LIST_CLIENTCMD_C = 18;
	//个人打开界面时请求数据列表

	public const byte GUILD_MEMBER_LIST_CLIENTCMD_S = 19;
	//返回玩家帮会列表

	public const byte REQUEST_GUILD_INFO_CLIENTCMD_C = 20;
	//请求玩家帮会简洁数据明细

	public const byte GUILD_INFO_CLIENTCMD_S = 21;
	//返回玩家帮会简洁数据明细

	public const byte REQUEST_GUILD_INFO_LIST_CLIENTCMD_C = 22;
	//请求帮会列表

	public const byte GUILD_INFO_LIST_CLIENTCMD_S = 23;
	// 返回帮会列表

	public const byte GET_GUILD_REQUEST_LIST_CLIENT_S = 24;
	//请求申请帮会列表

	public const byte RET_GUILD_REQUEST_LIST_CLIENT_S = 25;
	//返回申请帮会列表

	public const byte GUILD_SIGN_CLIENT_C = 26;
	//族长界面总签到

	public const byte GUILD_SIGNED_CLIENT_S = 27;
	//族长界面总签到数据更新

	public const byte GET_GUILD_LOG_CLIENT_C = 28;
	// 获取帮会日志 

	public const byte RET_GUILD_LOG_CLIENT_S = 29;
	//返回帮会日志 

	public const byte GET_GUILD_SHOP_CLIENT_C = 30;
	// 获取帮会商店 

	public const byte RET_GUILD_SHOP_CLIENT_S = 31;
	//返回帮会商店

	public const byte BUY_GUILD_ITEM_CLIENT_C = 32;
	// 购买帮会道具 

	public const byte UPDATE_GUILD_SHOP_ITEM_CLIENT_C = 33;
	//更新帮会商店读条时间

	public const byte USURP_CLIENT_C = 34;
	// 纂位

	public const byte DISTRIBUT_MERIT_CLIENT_C = 35;
	//分贡献

	public const byte GUILD_INSTANCE_PRISE_CLIENT_S = 36;
	//帮会副本献花

	public const byte GET_GUILD_INSTANCE_COUNT_CLIENT_S = 37;
	// 获取帮会副本盛典次数

	public const byte RET_GUILD_INSTANCE_COUNT_CLIENT_S = 38;
	// 返回帮会副本盛典次数

	public const byte FAST_REQUEST_GUILD_CLIENT_C = 39;
	//一键申请帮会列表

	public const byte REQUEST_BID_CASTLE_C = 40;
	//请求竞标帮城

	public const byte RESULT_BID_CASTLE_S = 41;
	//竞标结果

	public const byte REQUEST_SYNC_CASTLE_BID_INFO_C = 42;
	//请求同步帮会竞标信息

	public const byte RESULT_SYNC_CASTLE_BID_INFO_S = 43;
	//收到竞标帮会竞标信息

	public const byte REQUEST_SYNC_CASTLE_INFO_C = 44;
	//请求同步城堡信息
	public const byte RESULT_SYNC_CASTLE_INFO_S = 45;
	//收到帮城信息

	public const byte REQUEST_GUILD_PVP_REPORT_C = 46;
	// 请求帮会战报

	public const byte REPOND_GUILD_PVP_REPORT_S = 47;
	// 服务器回复帮会战报

	public const byte SYNC_GUILD_PVP_REPORT_S = 48;
	// 同步帮会战报

	public const byte SYNC_ADD_GUILD_PVP_BUFF_S = 49;
	// 同步添加帮会战Buff

	public const byte GET_GUILD_PVP_DAILY_AWARD_INFO_C = 50;
	/// <summary>
	/// From 50 on the codes have no meaning comments; by their names they form two request and
	/// reply pairs, 50 with 51 and 52 with 53.
	/// </summary>
	public const byte RET_GUILD_PVP_DAILY_AWARD_INFO_S = 51;
	/// <summary>
	/// 53 is the highest guild code in this class.
	/// </summary>
	public const byte GET_GUILD_PVP_DAILY_AWARD_C = 52;
	public const byte RET_GUILD_PVP_DAILY_AWARD_S = 53;
}
