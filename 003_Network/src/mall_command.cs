/// <summary>
/// Maps mall messages to one-byte codes 1 through 24 with no gaps. The messages cover star stone
/// counts, score gifts, recharge and spending totals, first-recharge gifts, level gifts, mall
/// purchases and monthly-card diamonds. Most follow a request-then-reply pattern at adjacent
/// numbers, such as 1 and 2 or 22 and 23, while the claim codes and the final notify code stand
/// alone.
/// </summary>
public static class mall_command {
	//所有的指令

	public const byte REQUEST_STAR_STONE_CLIENTCMD_C = 1;
	//请求星水水晶

	public const byte RESPOND_STAR_STONE_CLIENTCMD_S = 2;
	//返回星水水晶数

	public const byte REQUEST_SCORE_GIFT_CLIENTCMD_C = 3;
	//请求积分的礼包

	public const byte RESPOND_SCORE_GIFT_CLIENTCMD_S = 4;
	//返回积分礼包的参数

	public const byte AWARD_GIFT_CLIENTCMD_C = 5;
	// 领取礼包

	public const byte REQUEST_SUM_RECHARGE_CLIENTCMD_C = 6;
	//请求累积充值的参数  

	public const byte RESPOND_SUM_RECHARGE_CLIENTCMD_S = 7;
	//返回累积充值的参数  

	public const byte AWARD_SUM_RECHARGE_GIFT_CLIENTCMD_C = 8;
	//领取累积充值礼包  

	public const byte REQUEST_SUM_CONSUME_CLIENTCMD_C = 9;
	//请求累计消费的参数  

	public const byte RESPOND_SUM_CONSUME_CLIENTCMD_S = 10;
	//返回累计消费的参数  

	public const byte AWARD_SUM_CONSUME_GIFT_CLIENTCMD_C = 11;
	//领取累积消费礼包  

	public const byte REQUEST_FIRST_NUM_CLIENTCMD_C = 12;
	//请求首充获得的首礼包参数  

	public const byte RESPOND_FIRST_NUM_CLIENTCMD_S = 13;
	//返回首充获得的礼包参数  

	public const byte REFRESH_SUM_CLIENTCMD_S = 14;
	//递加累计充值  

	public const byte REQUEST_LEVEL_GIFT_CLIENTCMD_C = 15;
	//请求等级礼包( 分享 / 等级 )

	public const byte RESPOND_LEVEL_GIFT_CLIENTCMD_S = 16;
	//返回等级礼包 参数

	public const byte AWARD_LEVEL_GIFT_CLIENTCMD_C = 17;
	//领取等级礼包

	public const byte BUY_MALL_ITEM_CLIENTCMD_C = 18;
	//购买商城物品  

	public const byte GET_MALL_ITEM_INFO_CLIENTCMD_C = 19;
	//客户端请求进入商城商店  

	public const byte RET_MALL_ITEM_INFO_CLIENTCMD_C = 20;
	//返回商城商店信息  

	public const byte GET_MONTH_CARD_STONE_CLIENTCMD_C = 21;
	//领取月卡晶钻

	public const byte GET_MONTH_CARD_STONE_INFO_CLIENTCMD_C = 22;
	//获取月卡晶钻可领取信息

	public const byte RET_MONTH_CARD_STONE_INFO_CLIENTCMD_C = 23;
	//返回月卡晶钻可领取信息

	public const byte NOTIFY_GET_MONTH_CARD_STONE_CLIENTCMD_S = 24;
	//通知领取月卡晶钻

}
