/// <summary>
/// Maps item messages to one-byte codes, each followed by a comment giving its meaning. Codes run
/// from 1 to 56 with 15 the only value missing, and no value repeats. The messages cover adding,
/// moving, splitting and stacking items, money refreshes, melting, enchanting, refining,
/// strengthening, equipment merging, gift opening and stamina purchases. Codes 3 and 4 end in _CS
/// and are the only two here named for both directions. Being const byte values, the codes are
/// compiled into the code that uses them.
/// </summary>
public static class item_command {
	//物品命令 

	public const byte ADD_ITEM_LIST_ITEM_CLIENTCMD_S = 1;
	//增加物品列表  

	public const byte ADD_DATA_ITEM_CLIENTCMD_S = 2;
	//增加物品  

	public const byte REMOVE_DATA_ITEM_CLIENTCMD_CS = 3;
	//移除物品  ，客户端请求有两种，一种是丢个道具到地上，一种是出售物品  

	public const byte SWAP_ITEM_CLIENTCMD_CS = 4;
	//交换物品 

	public const byte SPLIT_ITEM_CLIENTCMD_C = 5;
	//拆分物品 

	public const byte UNION_ITEM_CLIENTCMD_C = 6;
	// 堆叠物品  

	public const byte REFRESH_COUNT_ITEM_CLIENTCMD_S = 7;
	//刷新物品个数  

	public const byte REFRESH_LOCATION_ITEM_CLIENTCMD_S = 8;
	//刷新物品位置  

	public const byte USE_ITEM_CLIENTCMD_C = 9;
	//使用物品  

	public const byte MOVE_ITEM_CLIENTCMD_C = 10;
	//移动物品  

	public const byte REFRESH_MONEY_ITEM_CLIENTCMD_S = 11;
	//刷新金钱  

	public const byte RESPONSE_ITEM_OPERATION_ITEM_CLIENTCMD_S = 12;
	//回应操作的结果  

	public const byte MOVE_MONEY_ITEM_CLIENTCMD_C = 13;
	//移动银币

	public const byte ITEM_BIND_ITEM_CLIENTCMD_S = 14;
	//通知物品绑定信息  

	public const byte REFRESH_ITEM_DURABLE_CLIENTCMD_S = 16;
	//刷新物品耐久度  

	public const byte REFRESH_ITEM_INLAY_CLIENTCMD_S = 17;
	//刷新物品镶嵌情况  

	public const byte USE_REEL_CLIENTCMD_S = 18;
	//通知客户端使用钓鱼卷轴  

	public const byte MELTING_CLIENTCMD_C = 19;
	//熔炼物品  

	public const byte RESULT_MELTING_CLIENTCMD_S = 20;
	//服务器返回熔炼结果  

	public const byte IMBUED_CLIENTCMD_C = 21;
	//附魔装备  

	public const byte RESULT_IMBUED_CLIENTCMD_S = 22;
	//服务器返回附魔结果  

	public const byte ITEM_INVALID_CLIENTCMD_S = 23;
	//道具失效命令  

	public const byte ITEM_FIRSTUSE_CLIENTCMD_S = 24;
	//道具首次使用命令  

	public const byte REQUEST_EQUIP_MERGE_CLIENTCMD_C = 25;
	//请求装备合并  

	public const byte RESPOND_EQUIP_MERGE_CLIENTCMD_S = 26;
	//反馈装备合并结果  

	public const byte REQUEST_MERGE_ATTRIBUTE_CLIENTCMD_C = 27;
	//请求装备合并属性查询  

	public const byte RESPOND_MERGE_ATTRIBUTE_CLIENTCMD_S = 28;
	//反馈装备合并属性查询结果  

	public const byte REQUEST_VIP_MERGE_ATTRIBUTE_CLIENTCMD_C = 29;
	//请求vip装备合并属性查询  

	public const byte RESPOND_VIP_MERGE_ATTRIBUTE_CLIENTCMD_S = 30;
	//反馈vip装备合并属性查询结果 

	public const byte REQUEST_ITEM_REFINE_CLIENTCMD_C = 31;
	// 请求装备锻造

	public const byte RESULT_ITEM_REFINE_CLIENTCMD_S = 32;
	// 装备锻造结果

	public const byte ITEM_ATRRILOCK_CLIENTCMD_C = 33;
	// 客户端锁定/解锁锤子属性

	public const byte REFRESH_DATA_ITEM_CLIENTCMD_S = 34;
	//刷新物品信息

	public const byte REQUEST_ITEM_EXCHANGE_CLIENTCMD_C = 35;
	// 请求装备不部分转换

	public const byte REPLACE_REFINEDATA_CLIENTCMD_C = 36;
	// 请求替换可能属性

	public const byte REQUST_STRENGTHEN_CLIENTCMD_C = 37;
	//请求强化

	public const byte REPOND_STRENGTHEN_CLIENTCMD_S = 38;
	//回应强化

	public const byte REQUEST_FUSION_CLIENTCMD_C = 39;
	//请求装备打造 
	public const byte REPOND_FUSION_CLIENT_S = 40;
	//回应装备打造 
	public const byte REQUEST_USEFUSION_CLIENTCMD_C = 41;
	//穿戴装备替换
	public const byte REPOND_USEFUSION_CLIENTCMD_S = 42;
	// 回应装备替换
	public const byte REPOND_GIFT_ITEM_CLIENTCMD_S = 43;
	//礼包打开 回应
	public const byte REQUST_TUPO_CLIENTCMD_C = 44;
	//请求突破转换
	public const byte REPOND_TUPO_CLIENTCMD_S = 45;
	//回应突破转换
	public const byte REQUST_JINJIE_CLIENTCMD_C = 46;
	//请求进阶转换
	public const byte REPOND_JINJIE_CLIENTCMD_S = 47;
	//回应进阶转换

	public const byte REQUST_DAMO_CLIENTCMD_C = 48;
	//请求打磨属性
	public const byte REPOND_DAMO_CLIENTCMD_S = 49;
	//回应打磨属性

	public const byte REQUST_FUMO_CLIENTCMD_C = 50;
	//请求附魔
	public const byte REPOND_FUMO_CLIENTCMD_S = 51;
	//回应附魔

	public const byte USE_STONE_BUY_STRENGTH_CLIENTCMD_C = 52;
	//使用钻石购买体力
	public const byte GET_LEFT_STONE_BUY_STRENGTH_COUNT_CLIENTCMD_C = 53;
	//获得购买剩余的体力值
	public const byte RET_LEFT_STONE_BUY_STRENGTH_COUNT_CLIENTCMD_S = 54;
	//返回购买剩余的体力值

	public const byte REQUEST_OPEN_MULTI_GIFT_CLIENTCMD_C = 55;
	//请求打开多个多选礼包
	public const byte OPEN_GIFT_RESULT_CLIENTCMD_S = 56;
	//服务器通知礼包获得结果
}
