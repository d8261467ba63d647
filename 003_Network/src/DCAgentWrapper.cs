/*
 * Forwards analytics events for accounts, coins, payments, levels, tasks and items to the
 * DataCyber SDK's static classes. init must run first, and it only takes effect on Android; it
 * sets the flag that every other method checks. Until then, and on any other platform, each call
 * is dropped silently rather than queued.
 */
using DataCyber;
using UnityEngine;
public static class DCAgentWrapper
{
	public const string AppId = "YOUR_DCAGENT_APP_ID";
	/// <summary>
	/// Set only by init when running on Android. It is never reset, so after a successful init
	/// every later call is forwarded.
	/// </summary>
	private static bool inited;
	public static void init(string channelId)
	{
		// Nothing guards against a repeat call, so calling init twice calls
		// initWithAppIdAndChannelId again with the new channelId.
		if (Application.platform == RuntimePlatform.Android)
		{
			DCAgent.getInstance().initWithAppIdAndChannelId(DCAgentWrapper.AppId, channelId);
			DCAgentWrapper.inited = true;
		}
	}
	public static void login(string account)
	{
		if (DCAgentWrapper.inited)
		{
			DCAccount.login(account);
		}
	}
	public static void logout()
	{
		if (DCAgentWrapper.inited)
		{
			DCAccount.logout();
		}
	}
	public static void setLevel(int lev)
	{
		if (DCAgentWrapper.inited)
		{
			DCAccount.setLevel(lev);
		}
	}
	public static void setCoinNum(long coinNum, string coinType)
	{
		if (DCAgentWrapper.inited)
		{
			DCCoin.setCoinNum(coinNum, coinType);
		}
	}
	public static void paymentSuccess(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
	{
		if (DCAgentWrapper.inited)
		{
			DCVirtualCurrency.paymentSuccess(orderId, iapId, currencyAmount, currencyType, paymentType);
		}
	}
	public static void paymentSuccessInLevel(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType, string levelId)
	{
		if (DCAgentWrapper.inited)
		{
			DCVirtualCurrency.paymentSuccessInLevel(orderId, iapId, currencyAmount, currencyType, paymentType, levelId);
		}
	}
	public static void levelsBegin(string s)
	{
		if (DCAgentWrapper.inited)
		{
			DCLevels.begin(s);
		}
	}
	public static void levelsComplete(string s)
	{
		if (DCAgentWrapper.inited)
		{
			DCLevels.complete(s);
		}
	}
	public static void levelsFail(string s, string reason)
	{
		if (DCAgentWrapper.inited)
		{
			DCLevels.fail(s, reason);
		}
	}
	public static void taskBegin(string taskId, int taskType)
	{
		if (DCAgentWrapper.inited)
		{
			// The int is cast straight to DCTaskType. C# does not validate enum casts, so a number
			// with no matching member is passed through unchanged.
			DCTask.begin(taskId, (DCTaskType)taskType);
		}
	}
	public static void taskComplete(string taskId)
	{
		if (DCAgentWrapper.inited)
		{
			DCTask.complete(taskId);
		}
	}
	public static void taskFail(string taskId, string reason)
	{
		if (DCAgentWrapper.inited)
		{
			DCTask.fail(taskId, reason);
		}
	}
	public static void buyItem(string itemId, string itemType, int itemCnt, int vituralCurrency, string currencyType, string consumePoint)
	{
		if (DCAgentWrapper.inited)
		{
			DCItem.buy(itemId, itemType, itemCnt, vituralCurrency, currencyType, consumePoint);
		}
	}
	public static void consumeItem(string itemId, string itemType, int itemCnt, string reason)
	{
		if (DCAgentWrapper.inited)
		{
			DCItem.consume(itemId, itemType, itemCnt, reason);
		}
	}
	public static void getItem(string itemId, string itemType, int itemCnt, string reason)
	{
		if (DCAgentWrapper.inited)
		{
			DCItem.get(itemId, itemType, itemCnt, reason);
		}
	}
}
