/// <summary>
/// Maps instance messages to one-byte codes, each with its meaning in the comment below it. The
/// messages cover hook-on play, team rooms, dragon tower, boxes, auto-match and related flows. The
/// values are not contiguous: the list starts at 7, jumps from 7 to 15 and from 19 to 31, and
/// leaves 33 to 35 and 40 unused. From 41 to 124 the codes run without gaps. Declaration order also
/// differs from numeric order, since 36 is declared after 37 to 39, so reading the list top to
/// bottom does not give ascending codes. No value repeats, so each code maps to one name.
/// </summary>
public static class instance_command {
	//副本命令 

	public const byte EXIT_INSTANCE_CLIENTCMD_C = 7;
	//客户端请求退出副本  

	public const byte REQUEST_HOOKON_INSTANCE_CLIENTCMD_C = 15;
	//客户端请求挂机分配副本ID,进入副本  

	public const byte RESPOND_HOOKON_INSTANCE_CLIENTCMD_S = 16;
	//服务端应答挂机分配副本ID,进入副本，玩家可以开始走路入副本 

	public const byte HOOKON_INSTANCE_INCOME_CLIENTCMD_S = 17;
	//服务端计算挂机副本 中收益数据,该数据是副本中最后一个玩家进入副本时,首先手动计算,然后通知客户端 
	// 客户端收到后,根据玩家当前速度算出进入挂机副本的时间,然后根据挂机时间末尾,开始刷怪打怪,玩家背包中也显示打到的装备 

	public const byte HOOKON_INSTANCE_END_CLIENTCMD_S = 18;
	//服务端告诉客户端,挂机副本信息在副本结束时,客户端相应弹出挂机获得信息收益界面  

	public const byte REQUEST_INTO_INSTANCE_CLIENTCMD_C = 19;
	//请求进入一般副本，玩家选择副本后随时请求

	public const byte INSTANCE_LIST_CLIENTCMD_CS = 31;
	//副本自动列表一次性量比较大,大的副本一屏只能有一个人,一屏满了怎么办? 可以开新一屏 

	public const byte INSTANCE_OPENNEW_CLIENTCMD_S = 32;
	//表着副本一个屏人已满,开新的副本屏  

	public const byte INSTANCE_TIMEOUT_CLIENT_S = 37;
	//副本超时自动退出

	public const byte INSTANCE_SCORE_CLIENT_S = 38;
	//副本结束,显示积分

	public const byte SYNC_INSTANCE_STATUS_CLIENT_S = 39;
	//客户端同步副本状态

	public const byte INSTANCE_LIVE_CLIENTCMD_CS = 36;
	//客户端服务端心跳  

	public const byte INSTANCE_NPC_LOST_CLIENT_C = 41;
	//副本内NPC死亡损失  

	public const byte REQUEST_FRESH_NPC_CLIENT_C = 42;
	//副本NPC更新请求  

	public const byte REQUEST_CREATE_INST_HOUSE_CLIENT_C = 43;
	//组队副本请求创建一个副本房间

	public const byte REPOND_CREATE_INST_HOUSE_CLIENT_S = 44;
	//回应组队副本创建房间请求并返回一个住院ID和成员ID

	public const byte REQUEST_INST_HOUSE_INFO_CLIENT_C = 45;
	//请求获取副本房间信息

	public const byte REPOND_INST_HOUSE_INFO_CLIENT_S = 46;
	//回应副本房间信息

	public const byte REQUEST_INST_HOUSE_LIST_CLIENT_C = 47;
	//请求副本房间列表

	public const byte REPOND_INST_HOUSE_LIST_CLIENT_S = 48;
	//返回副本房间列表

	public const byte REQUEST_QUIT_INST_HOUSE_CLIENT_C = 49;
	//请求退出当前组队副本房间

	public const byte INVITE_JOIN_INST_HOUSE_CLIENT_C = 50;
	//邀请加入副本房间

	public const byte TICK_OUT_INST_HOUSE_CLIENT_C = 51;
	//请求踢出房间

	public const byte REQUEST_JOIN_INST_HOUSE_CLIENT_C = 52;
	//请求加入房间

	public const byte REQUEST_START_INST_CLIENT_C = 53;
	//请求开始副本

	public const byte SELECT_INST_BUFF_ADD_CLIENT_C = 54;
	//请求选择副本buff索引
	public const byte SYNC_CREATE_INST_HOUSE_CLIENT_S = 55;
	//同步组队房间创建事件

	public const byte SYNC_CLOSE_INST_HOUSE_CLIENT_S = 56;
	//同步组队房间关闭事件

	public const byte SYNC_QUIT_INST_HOUSE_CLIENTS_S = 57;
	//同步组队房间退出事件

	public const byte SYNC_TICKOUT_INST_HOUSE_CLIENTS_S = 58;
	//同步组队房间退出事件

	public const byte SYNC_JOIN_INST_HOUSE_CLIENT_S = 59;
	//同步组队房间加入事件

	public const byte QUIT_HOUSE_LIST_CLIENT_C = 60;
	//离开房间列表

	public const byte SYNC_TEAM_INSTANCE_AWARD_CLIENT_S = 61;
	//同步组队副本奖励

	public const byte REQUEST_LOCK_INST_HOUSE_CLIENT_C = 62;
	//请求锁定房间开关

	public const byte SYNC_LOCK_INST_HOUSE_CLIENT_S = 63;
	//同步组队房间加锁事件

	public const byte REQUEST_GOTO_LOOK_MEMBER_CLIENT_C = 64;
	//请求组队房间内的玩家关注自己的位置

	public const byte RESULT_GOTO_LOOK_MEMEBER_CLIENT_S = 65;
	//返回队员关注自己信息

	public const byte TEAM_INSTANCE_AWARD_LOTTERY_CLIENT_CS = 66;
	//团队副本奖励抽奖

	public const byte AWARD_TASK_INSTANCE_RESULT_CLIENT_S = 67;
	//奖励任务副本结果

	public const byte LEGEND_TASK_INSTANCE_RESULT_CLIENT_S = 68;
	//传奇任务副本结果

	public const byte SYNC_HOOKON_OLD_AWARD_DATA_CLIENT_S = 69;
	//同步原地挂机现有奖励

	public const byte SYNC_ANCIENT_TODAY_HONOR_CLIENT_S = 70;
	//同步远古战场今日功勋值

	public const byte REQUEST_MY_DRAGON_TOWER_DATA_CLIENT_C = 71;
	//客户端请求屠龙塔副本数据

	public const byte RETURN_MY_DRAGON_TOWER_DATA_CLIENT_C = 72;
	//服务器返回屠龙塔副本数据

	public const byte DRAGON_TOWER_RESET_CLIENT_C = 73;
	//屠龙塔重置

	public const byte RET_DRAGON_TOWER_RESET_CLIENT_S = 74;
	//屠龙塔重置结果

	public const byte DRAGON_TOWER_AUTOFINISH_CLIENT_CS = 75;
	//客户端服务器互传一键过层结果

	public const byte DRAGON_TOWER_AUTOFINISH_ONE_CLIENT_C = 76;
	//一键扫荡请求扫荡一次

	public const byte DRAGON_TOWER_AUTOFINISH_STOP_CLIENT_CS = 77;
	//停止扫荡

	public const byte DRAGON_TOWER_INSTANCE_SCORE_CLIENT_S = 78;
	//屠龙塔副本结果通知

	public const byte REQUEST_DRAGON_TOWER_HALL_OF_FAME_C = 79;
	//请求屠龙塔排行榜

	public const byte RET_DRAGON_TOWER_HALL_OF_FAME_C = 80;
	//屠龙塔排行榜信息

	public const byte REQUEST_INTO_GUILD_PVP_INSTANCE_CLIENTCMD_C = 81;
	//请求进入帮会战

	public const byte REQUEST_INSTANCE_BOX_GETSTATUS_C = 82;
	//客户端请求副本宝箱状态

	public const byte REPOND_INSTANCE_BOX_GETSTATUS_S = 83;
	//服务器返回副本宝箱状态

	public const byte REQUEST_INSTANCE_BOX_C = 84;
	//客户端请求打开宝箱

	public const byte REPOND_INSTANCE_BOX_S = 85;
	//服务器返回打开宝箱

	public const byte REQUEST_SYNC_INSTANCE_BUFF_LAYOUT_C = 86;
	//客户端请求副本Buff布局

	public const byte REPOND_SYNC_INSTANCE_BUFF_LAYOUT_S = 87;
	//服务器返回副本Buff布局

	public const byte REQUEST_INTO_CLIENT_INSTANCE_C = 88;
	//客户端请求进入单机副本
	public const byte INTO_CLIENT_INSTANCE_S = 89;
	//服务端返回进入单机副本是否成功，允许副本开始
	public const byte FINISH_CLIENT_INSTANCE_C = 90;
	//客户端请求结束副本
	public const byte CONFIRM_FINISH_CLIENT_INSTANCE_S = 91;
	//服务端返回结束副本，允许退出场景
	public const byte USE_HOOKON_CARD_INSTANCE_CLIENTCMD_C = 92;
	//使用原地挂机卡
	public const byte RET_USE_HOOKON_CARD_INSTANCE_CLIENTCMD_S = 93;
	//返回是否使用原地挂机卡成功
	public const byte USE_STONE_BUY_HP_INSTANCE_CLIENTCMD_C = 94;
	//试炼之地使用钻石复活
	public const byte RET_USE_STONE_BUY_HP_INSTANCE_CLIENTCMD_C = 95;
	//试炼之地使用钻石复活返回
	public const byte REQUEST_TEAM_INSTANCE_AUTO_MATCH_CLIENT_C = 96;
	//请求组队副本自动匹配
	public const byte REQUEST_QUIT_TEAM_INSTANCE_AUTO_MATCH_CLIENT_C = 97;
	//请求退出组队副本自动匹配
	public const byte RET_TEAM_INSTANCE_AUTO_MATCH_CLIENT_S = 98;
	//返回组队副本自动匹配
	public const byte GET_TEAM_INSTANCE_LEFT_COUNT_CLIENT_C = 99;
	//获得当前有剩余次数的随机组队副本
	public const byte RET_TEAM_INSTANCE_LEFT_COUNT_CLIENT_S = 100;
	//返回剩余次数的随机组队副本

	public const byte GET_USE_STONE_BUY_HP_INFO_CLIENTCMD_C = 101;
	//试炼副本使用钻石购买晶水的条数
	public const byte RET_USE_STONE_BUY_HP_INFO_CLIENTCMD_S = 102;
	//返回试炼副本使用钻石购买晶水的条数
	public const byte GET_HIDE_BOSS_TIMES_INFO_CLIENTCMD_C = 103;
	//获得隐藏boss剩余次数
	public const byte RET_HIDE_BOSS_TIMES_INFO_CLIENTCMD_S = 104;
	//返回隐藏boss剩余次数

	public const byte GET_NORMAL_PERNAL_TIMES_INFO_CLIENTCMD_C = 105;
	//获取普通个人副本次数
	public const byte RET_NORMAL_PERNAL_TIMES_INFO_CLIENTCMD_S = 106;
	//返回普通个人副本次数

	public const byte SYNC_TEAM_INSTANCE_LOST_AWARD_CLIENT_S = 107;
	//同步组队副本无收获统计

	public const byte GET_PVP_INSTANCE_COUNT_INFO_CLIENT_C = 108;
	//获得pvp副本的胜利次数
	public const byte RET_PVP_INSTANCE_COUNT_INFO_CLIENT_S = 109;
	//返回pvp副本的胜利次数

	public const byte RESULT_GUILD_PVP_INSTANCE_CLIENT_S = 110;
	//返回帮会战结束

	public const byte SYNC_3V3_RESULT_CLIENT_S = 111;
	//同步3v3结果

	public const byte SYNC_3V3_PLAYER_CLIENT_S = 112;
	//同步3v3玩家信息

	public const byte GET_TODAY_ANCIENT_FIELD_INFO_CLIENT_C = 113;
	//获得远古战场今日疲劳值信息请求
	public const byte RET_TODAY_ANCIENT_FIELD_INFO_CLIENT_S = 114;
	//返回远古战场今日疲劳值信息

	public const byte ANCIENT_FIELD_RESULT_CLIENT_S = 115;
	//远古战场副本结果

	public const byte SOLO_RESULT_CLIENT_S = 116;
	//切磋结束通知

	public const byte GET_AUTO_MATCH_TOTAL_INFO_CLIENT_C = 117;
	//获得匹配总共的剩余次数
	public const byte RET_AUTO_MATCH_TOTAL_INFO_CLIENT_C = 118;
	//返回匹配总共的剩余次数
	public const byte AUTO_MATCH_TOTAL_CLIENT_C = 119;
	//进入匹配的总标示请求
	public const byte RET_AUTO_MATCH_TOTAL_CLIENT_S = 120;
	//匹配成功的标志
	public const byte AUTO_MATCH_SUCCESS_CLIENT_S = 121;
	//为三个组队副本的匹配成功做一个总的标示
	public const byte FIGHT_AUTO_MATCH_CLIENT_C = 122;
	//战斗取消匹配发给服务器
	public const byte RESET_TEAM_INSTANCE_CLIENT_C = 123;
	//重置组队副本次数
	public const byte OTHER_PLAYER_CANCEL_MATCH_CLIENT_S = 124;
	//其他玩家退出匹配 发给客户端
}

/// <summary>
/// Holds instance-related counts as int constants, kept apart from the byte message codes above.
/// Both values are 3 but are separate names, so changing one leaves the other untouched.
/// </summary>
public static class instance_define {
	public const int NPC_DEATH_LOST_NUM = 3;
	//副本内NPC死亡损失数量

	public const int INSTANCE_HOUSE_MEMBER_MAX_NUM = 3;
	//副本房间最大成员数
}
