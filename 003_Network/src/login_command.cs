/// <summary>
/// Maps login-stage messages to one-byte codes, covering the version check, login, reconnect,
/// server lists, account checks and registration, and quitting the game. Codes 1 to 31 run without
/// gaps, while the version check sits apart at 200, the only code here above 31.
/// </summary>
public static class login_command {
	/// <summary>
	/// Declared first yet numbered 200, so position in this list says nothing about numeric order.
	/// </summary>
	public const byte PLAYER_VERIFY_VER_PARA_C = 200;
	//玩家请求校验版本号

	public const byte PLAYER_REQUEST_LOGIN_PARA_C = 1;
	//玩家请求登录

	public const byte SERVER_RETURN_LOGIN_FAILED_S = 2;
	//登录服务器，登录失败

	public const byte SERVER_RETURN_LOGIN_OK_S = 3;
	//登录服务器，登录成功

	public const byte LOGIN_ACCESS_PLAYERCMD_PARA_C = 4;
	//认证到login服务器
	public const byte ACCOUNT_LOGON_PLAYERCMD_PARA_C = 5;
	//请求帐号进入
	public const byte PASSuint16_LOGON_PLAYERCMD_PARA_C = 6;
	//请求密码进入
	public const byte PLAYER_RELOGIN_PARA_S = 7;
	//进入服务器，然后重新验证密码

	public const byte REQUEST_CLIENT_IP_PARA_C = 8;
	//请求客户端ip

	public const byte RETURN_CLIENT_IP_PARA_S = 9;
	//返回客户端IP

	public const byte PLAYER_REQUEST_MTCARD_PARA_C = 10;
	//玩家进行矩阵卡认证

	public const byte RETURN_UNDER_AGE_LOGINPLAYERCMD_S = 11;
	//玩家没有过年龄限制(120分钟后退出) (游戏中取消，直接退出)

	public const byte FORBID_ACCOUNT_LOGINPLAYERCMD_S = 12;
	//禁止帐号登录

	public const byte RECONNECT_LOGIN_PLAYERCMD_PARA_C = 13;
	//重连

	public const byte RETURN_RECONNECT_LOGIN_PLAYERCMD_PARA_S = 14;
	//重连返回

	public const byte NOTIFY_UNDERAGE_PLAYER_LOGON_PLAYERCMD_PARA_S = 15; //通知未成年玩家登录成功
	/// <summary>
	/// From here on, each meaning sits in a trailing comment on the same line instead of on the
	/// line below.
	/// </summary>
	public const byte PLAYER_REQUEST_WEBLOGIN_PARA_C = 16; //请求网页登录
	public const byte CHECK_ACCOUNT_NOT_EXIST_C = 17; //检测账号是否存在
	public const byte REQUEST_SERVER_LIST_CLIENTCMD_C = 18; //请求区纍信息
	public const byte REPLY_SERVER_LIST_CLIENTCMD_S = 19; //区紧信息回应
	/// <summary>
	/// This is the only code in the class with no comment giving its meaning.
	/// </summary>
	public const byte PASSWORD_VERIFY_CLIENTCMD_C = 20;
	public const byte NEW_PLAYER_REQUEST_LOGIN_CLIENTCMD_C = 21; //找回密码阶段玩家请求登入
	public const byte NEW_PLAYER_REPOND_LOGIN_CLIENTCMD_S = 22; //找回密码阶段登入请求返回
	public const byte NEW_REQUEST_SERVER_LIST_CLIENTCMD_C = 23; //找回密码阶段请求区列表
	public const byte NEW_REPLY_SERVER_LIST_CLIENTCMD_S = 24; //找回密码阶段区列表的回应
	public const byte NEW_ACCOUNT_REQUEST_LOGIN_CLIENTCMD_C = 25; //账号是否存在
	public const byte NEW_ACCOUNT_REPOND_LOGIN_CLIENTCMD_S = 26; //账号是否存在回应
	public const byte REQUEST_NEW_ACCOUNT_CLIENTCMD_C = 27; //注册账号
	public const byte REPOND_NEW_ACCOUNT_CLIENTCMD_S = 28; //帐号注册失败
	public const byte REQUEST_QUIT_GAME_CLIENTCMD_C = 29; //玩家请求退出游戏
	public const byte RET_REQUEST_QUIT_GAME_CLIENTCMD_S = 30; //玩家退出游戏成功
	public const byte SERVER_OUT_OF_SERVICE_CLIENTCMD_S = 31; //服务器维护中
}
