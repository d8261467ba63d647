/*
 * Shows a dragon soul's experience and feeds it experience pills, either by a single click or by
 * holding a pill button. ShowSubPanel sets the soul id that every handler reads, so it must be
 * called before any pill is used. While the page is enabled, it listens for item changes to
 * refresh the three pill counts and for level-up events to redraw the bar. A press starts a global
 * timer whose callback sends an upgrade command each time it fires. This stops on release, when
 * the pill runs out, when the soul reaches the player's level, or when the page is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonSoulSubPanel_DragonUpgrade : SubPanelBase
{
	public override void Awake()
	{
		base.Awake();

		m_DragonSoulExp = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "DragonSoulExp");
		m_DragonSoulExp1 = CoreUtility.findGameObjectComponent<UISlider>(gameObject, "Progress");
		// Each active UIEventListener under the page gets OnPillPress as its press handler.
		UIEventListener[] lsns = gameObject.GetComponentsInChildren<UIEventListener>();
		if (lsns != null)
		{
			for (int i = 0, icnt = lsns.Length; i < icnt; i++)
			{
				lsns[i].onPress = OnPillPress;
			}
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();

		UtilGlobalEvent._RegisterEvent((int)GlobalEvent.ItemManager_AddItem, UpdateAllExppillItemNum);
		UtilGlobalEvent._RegisterEvent((int)GlobalEvent.ItemManager_UpdateItem, UpdateAllExppillItemNum);

		UtilGlobalEvent._RegisterEvent((int)GlobalEvent.DragonSoulInfoChanged, OnDragonSoulInfoChanged);
		// Counts are drawn at once instead of waiting for the next item event.
		UpdateAllExppillItemNum(null);
	}

	public override void OnDisable()
	{
		base.OnDisable();

		UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.ItemManager_AddItem, UpdateAllExppillItemNum);
		UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.ItemManager_UpdateItem, UpdateAllExppillItemNum);

		UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.DragonSoulInfoChanged, OnDragonSoulInfoChanged);
		// A pill held while the page hides gets no release: its feeding stops here.
		UtilGlobalTimer._RemoveTimer(OnOneSecondTimer);
	}

	public void UpdateCurrDragonSoul()
	{
	}

	/// <summary>
	/// Draws the count, icon and title for the pill at pillIndex in ItemUtil.ExpPill; indexes
	/// outside that array are ignored. The title joins the pill's AddExp value with a localized
	/// suffix.
	/// </summary>
	void UpdateExppillNum(int pillIndex)
	{
		if (pillIndex < 0 || pillIndex >= ItemUtil.ExpPill.Length)
			return;

		uint pillItemId = ItemUtil.ExpPill[pillIndex];
		uint currCnt = TSingleton<ItemManager>.Me.GetItemCount(pillItemId, PackageSubType.PackageSubType_Common);

		GameObject obj = CoreUtility.findGameObject(gameObject, "expPill_" + pillIndex.ToString());
		if (currCnt == 0)
		{
			CoreUtility.findGameObject(obj, "expPill_Val").GetComponent<UILabel>().text = "0";
		}
		else
		{
			CoreUtility.findGameObject(obj, "expPill_Val").GetComponent<UILabel>().text =
				TSingleton<ItemManager>.Me.GetItemCount(ItemUtil.ExpPill[pillIndex], PackageSubType.PackageSubType_Common).ToString();
		}
		IconSource icon_source = RCD.IconSouce(pillItemId);
		UIControlUtil.SetSprite(obj, "PillIcon", icon_source.Imageset, icon_source.Image);
		CoreUtility.findGameObjectComponent<UILabel>(obj, "TitleLab").text = RCD.DragonSoulExpItem(pillItemId).AddExp.ToString() + Localization.Get("Soul_ExpDrugs");
	}

	/// <summary>
	/// Serves both as event handler and as the initial refresh. The argument is ignored, and slots
	/// 0 to 2 are redrawn.
	/// </summary>
	void UpdateAllExppillItemNum(object arg)
	{
		UpdateExppillNum(0);
		UpdateExppillNum(1);
		UpdateExppillNum(2);
	}

	/// <summary>
	/// Redraws only on an AddLevel event whose soul id list contains the shown soul.
	/// </summary>
	void OnDragonSoulInfoChanged(object arg)
	{
		EventArgument<DragonSoulInfoType, List<ushort>> tmpArg = arg as EventArgument<DragonSoulInfoType, List<ushort>>;
		if (tmpArg == null || DragonSoulInfoType.GetDragonSoulInfoType_AddLevel != tmpArg.arg1)
		{
			return;
		}
		if (!tmpArg.arg2.Contains(DragonSoulId))
		{
			return;
		}

		ShowSubPanel(TSingleton<DragonSoulManager>.Me.getDsDataByThisId(DragonSoulId));
	}

	/// <summary>
	/// Single-click feeding: the button's NGUIX_UIUserData IntValue picks the pill in
	/// ItemUtil.ExpPill. If the player has none of that pill, a notice and the quick-get panel for
	/// it appear.
	/// </summary>
	void UpgradeExpItemClick(GameObject objParam)
	{
		NGUIX_UIUserData uiData = objParam.GetComponent<NGUIX_UIUserData>();
		if (null == uiData)
		{
			return;
		}

		DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(DragonSoulId);
		if (data == null)
		{
			return;
		}


		uint itemId = ItemUtil.ExpPill[uiData.IntValue];
		if (TSingleton<ItemManager>.Me.GetItemCount(itemId, PackageSubType.PackageSubType_Common) <= 0)
		{

			if (BroadcastPanel.Me != null)
			{
				BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NotEnoughItem"));
			}

			ItemFastGotPanel.Me.Show(ItemFastGotType.DragonExpBall, itemId);

			return;
		}

		MainPlayerBaseComponent ppc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		uint level = ppc.GetValueT<uint>("Level", 0);

		// A soul may not pass the player's level. At player level 30, a level-30 soul is refused
		// and a level-29 soul is fed.
		if (level <= data.level)
		{
			if (BroadcastPanel.Me != null)
			{
				BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("CantBeyondPlayerLevel"));
			}

			return;
		}

		AddGradeDragonSoulClientCmd cmd = new AddGradeDragonSoulClientCmd();
		cmd.this_id = DragonSoulId;
		cmd.item_id = itemId;
		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (int)dragon_soul_command.ADD_GRADE_DRAGON_SOUL_CLIENTCMD_S, cmd);

		SoundClipEntry entry = RCD.SoundClipEntry(7);
		// A missing sound row passes an empty name.
		string soundName = entry != null ? entry.Name : "";
		SoundUtil.PlaySound(soundName);
	}

	/// <summary>
	/// Records the soul id and draws cur_exp/need_exp both as text and as the slider fraction; for
	/// example, 30 of 120 gives 0.25. A null soul leaves the page unchanged.
	/// </summary>
	public void ShowSubPanel(DragonSoulData soul)
	{
		if(soul == null)
			return;

		gameObject.SetActive(true);

		DragonSoulId = soul.this_id;

		m_DragonSoulExp.text = soul.cur_exp.ToString() + "/" + soul.need_exp.ToString();
		m_DragonSoulExp1.value = (float)soul.cur_exp / (float)soul.need_exp;
	}

	public void CloseSubPanel()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A press starts the feeding timer for the held button, first removing any earlier one so only
	/// one runs. A release stops it.
	/// </summary>
	void OnPillPress(GameObject go, bool state)
	{
		if (state)
		{
			m_CurPressObj = go;
			UtilGlobalTimer._RemoveTimer(OnOneSecondTimer);
			UtilGlobalTimer._AddTimer(0.1f, OnOneSecondTimer, false);
		}
		else
		{
			UtilGlobalTimer._RemoveTimer(OnOneSecondTimer);
			m_CurPressObj = null;
		}
	}

	/// <summary>
	/// Timer callback for a held pill. It repeats the click checks without notices and sends one
	/// upgrade command per call, removing itself once the pill count reaches 0 or the soul reaches
	/// the player's level.
	/// </summary>
	void OnOneSecondTimer()
	{
		if (null == m_CurPressObj)
		{
			return;
		}
		NGUIX_UIUserData uiData = m_CurPressObj.GetComponent<NGUIX_UIUserData>();
		if (null == uiData)
		{
			return;
		}

		DragonSoulData data = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(DragonSoulId);
		if (data == null)
		{
			return;
		}


		uint itemId = ItemUtil.ExpPill[uiData.IntValue];
		if (TSingleton<ItemManager>.Me.GetItemCount(itemId, PackageSubType.PackageSubType_Common) <= 0)
		{
			UtilGlobalTimer._RemoveTimer(OnOneSecondTimer);
			return;
		}

		MainPlayerBaseComponent ppc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		uint level = ppc.GetValueT<uint>("Level", 0);
		if (level <= data.level)
		{
			UtilGlobalTimer._RemoveTimer(OnOneSecondTimer);
			return;
		}

		AddGradeDragonSoulClientCmd cmd = new AddGradeDragonSoulClientCmd();
		cmd.this_id = DragonSoulId;
		cmd.item_id = itemId;
		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (int)dragon_soul_command.ADD_GRADE_DRAGON_SOUL_CLIENTCMD_S, cmd);
	}

	UILabel m_DragonSoulExp;
	UISlider m_DragonSoulExp1;
	GameObject m_CurPressObj;
	/// <summary>
	/// Id of the soul last passed to ShowSubPanel.
	/// </summary>
	ushort DragonSoulId;
}
