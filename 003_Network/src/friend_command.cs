/// <summary>
/// Maps friend-system messages to one-byte codes numbered 1 through 13 without gaps, with the
/// meaning of each given in the comment below it.
/// </summary>
public static class friend_command {
	//好友命令 枚举

	public const byte REQ_FRIEND_LIST_CLIENTCMD_C = 1;
	//请求在线好友信息

	public const byte RES_FRIEND_LIST_CLIENTCMD_S = 2;
	//应答在线好友信息

	public const byte INVITE_ADD_FRIEND_CLIENTCMD_C = 3;
	//请求加好友

	public const byte CLIENT_RES_INVITE_ADD_FRIEND_CLIENT_CMD_C = 4;
	//应答加好友

	public const byte REMOVE_FRIEND_CLIENTCMD_C = 5;
	//请求屏蔽敌人

	public const byte RES_REMOVE_FRIEND_CLIENTCMD_S = 6;
	//应答屏蔽敌人

	public const byte NOTIFY_FRIEND_CLIENTCMD_S = 7;
	//通知

	public const byte QUERY_PLAYER_CLIENTCMD_C = 8;
	// 查看某一个玩家信息

	public const byte RET_QUERY_FRIEND_CLIENTCMD_S = 9;
	// 返回玩家查看

	public const byte VISIT_FRIEND_CLIENTCMD_C = 10;
	// 访问好友

	public const byte NOTIFY_FRIEND_VISIT_CLIENTCMD_S = 11;
	// 被好友访问

	public const byte REQUEST_SOLO_CLIENTCMD_C = 12;
	// 请求切磋

	public const byte ACCEPT_SOLO_CLIENTCMD_C = 13;
	// 接受切磋
}
/// <summary>
/// Holds friend-list caps as byte constants, so each must stay at or below 255; UP_FRIEND at 160 is
/// within that limit.
/// </summary>
public static class friend_defined
{
    public const byte GROUP_BLACK_MAX = 50;
    public const byte GROUP_ENEMY_MAX = 50;

    public const byte UP_FRIEND = 160;
    public const byte UP_VISIT = 20;
}
