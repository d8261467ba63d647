/*
 * Shows the result screen after an instance ends: either a single-instance score with up to three
 * stars and an item award grid, or a legend-task result with up to four conditions, followed by a
 * countdown that exits the instance. Results arrive through the global OnInstanceResult event
 * registered in the constructor, or through the public award and legend handlers, and failures are
 * handed to InstanceFailResultPanel. When the panel's gameObject is not yet available, the result
 * is stored in m_WantShowType and replayed by WantShowPanel. Star animations chain through
 * tween-finished callbacks that share m_CurStar and m_MaxStarNum, while a one-shot timer sized by
 * the star count reveals the return button and starts the 0.2-second countdown ticks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Network;

public class InstanceResultPanel : PanelBase
{
	/// <summary>
	/// Cap on instance drop items kept after sorting by quality; the first-pass award, money and
	/// exp are added on top of this cap.
	/// </summary>
	int MaxInsItemNum = 3;
	/// <summary>
	/// Number of ItemGrid_N slots in the award area; SingleInsResult hides every slot from the last
	/// filled index up to this count.
	/// </summary>
	int MaxShowItemNum = 6;
	public static InstanceResultPanel Me;

	/// <summary>
	/// Registering here means OnInstanceResult is wired as soon as the panel object exists, even
	/// before its gameObject is attached.
	/// </summary>
	public InstanceResultPanel()
	{
		Me = this;
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnInstanceResult, OnInstanceResult);
	}
	protected override void OnPanelAttach()
	{
		// Both flags are set before base.OnPanelAttach so the base attach sees them.
		IsNeedShowPlayerCurrency = false;
		IsNeedShowPanelEffect = false;
		base.OnPanelAttach();
		//根据Agent初始化
		UIItemGridAgent[] Agent = this.gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
		foreach (UIItemGridAgent Temp in Agent)
		{
			UIItemGrid ItemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(Temp.gameObject);
			if (ItemGrid)
				ItemGrid.CopyFromAgent();
		}
		// Every section reference below is cached once here, and HideAll, SingleInsResult and
		// LegendTaskResult use these fields without null checks.
		m_SingleResultObj = CoreUtility.findGameObject(this.gameObject, "SingleResult");
		m_FirstFlagObj = CoreUtility.findGameObject(this.gameObject, "SpriteFirstPassFlag");
		m_LegendResultObj = CoreUtility.findGameObject(this.gameObject, "LegendResult");
		m_ItemAwardObj = CoreUtility.findGameObject(this.gameObject, "ItemAward");
		m_ReturnBtnObj = CoreUtility.findGameObject(this.gameObject, "ReturnBotton");
		m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ReturnBtnObj, "lastTime");
		m_BottomBgObj = CoreUtility.findGameObject(this.gameObject, "BottomBg");
		m_LimitsObj = CoreUtility.findGameObject(this.gameObject, "Limits");
		m_ShakeTween = CoreUtility.findGameObjectComponent<UIPlayTween>(this.gameObject, "ShakeTweenRoot");

		// Each star tween in the single and legend groups gets its own finish callback, and that
		// callback drives the next star in the chain.
		GameObject Stars = CoreUtility.findGameObject(m_SingleResultObj, "Stars");
		if (null != Stars)
		{
			TweenScale[] TweenScales = Stars.GetComponentsInChildren<TweenScale>(true);
			for (int i = 0, TempValue = TweenScales.Length; i < TempValue; ++i)
				TweenScales[i].onFinished.Add(new EventDelegate(OnSingleStarAniEnd));
		}
		Stars = CoreUtility.findGameObject(m_LegendResultObj, "Stars");
		if (null != Stars)
		{
			TweenScale[] TweenScales = Stars.GetComponentsInChildren<TweenScale>(true);
			for (int i = 0, TempValue = TweenScales.Length; i < TempValue; ++i)
				TweenScales[i].onFinished.Add(new EventDelegate(OnLegendStarAniEnd));
		}
	}
	/// <summary>
	/// Replays a result that arrived before the gameObject existed. The single command is cleared
	/// after use so it is not shown twice. The legend type is reset first, so LegendTaskResult can
	/// set it again if the gameObject is still missing.
	/// </summary>
	protected override void WantShowPanel()
	{
		if (m_WantShowType == WantShowPanelType.SingleInsResult_Defualt)
		{
			if (m_InstanceScoreClientCmd != null)
			{
				SingleInsResult(m_InstanceScoreClientCmd);
				m_InstanceScoreClientCmd = null;
			}
		}
		else if (WantShowPanelType.LegendTaskResult == m_WantShowType)
		{
			m_WantShowType = WantShowPanelType.SingleInsResult_Defualt;
			LegendTaskResult();
		}
	}
	/// <summary>
	/// m_LimitsObj is not hidden here, because both result paths rewrite its rows.
	/// </summary>
	void HideAll()
	{
		m_SingleResultObj.SetActive(false);
		m_LegendResultObj.SetActive(false);
		m_ItemAwardObj.SetActive(false);
		m_ReturnBtnObj.SetActive(false);
		m_BottomBgObj.SetActive(false);
		m_FirstFlagObj.SetActive(false);
	}
	public override void ShowPanel()
	{
		base.ShowPanel();
		// ShowPanel can return without a gameObject, so HideAll would otherwise touch objects that
		// are not loaded.
		if (null == base.gameObject)
			return;
		HideAll();
	}
	public override void OnDisable()
	{
		m_item.Clear();
		base.OnDisable();
	}
	/// <summary>
	/// Sorts by descending Quality. If either item has no Entry, the pair is treated as equal.
	/// </summary>
	int CompareResultItem(AwardItem left, AwardItem right)
	{
		ItemDataEntry entryleft = left.Entry;
		ItemDataEntry entryright = right.Entry;
		if (entryleft == null || entryright == null)
			return 0;
		return entryright.Quality.CompareTo(entryleft.Quality);
	}
	/// <summary>
	/// Fills m_item from the server result and the instance table. When the player has no
	/// InstanceId, or no entry exists for it, m_item is left as it was.
	/// </summary>
	void AwardFromResultInfo(InstanceScoreClientCmd info)
	{
		uint InsID = 0;
		HasFirstAward = false;
		var player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null != player)
		{
			InsID = player.GetValueT<uint>("InstanceId");
			if (InsID != 0)
			{
				InstanceEntry ins = RCD.InstanceEntry((ushort)InsID);
				if (ins != null)
				{
					m_item.Clear();
					if (info.items != null)
					{
						for (int i = 0; i < info.items.Length; i++)
						{
							// Repeated ids are merged only when the existing entry stacks
							// (MaxNumber > 1). For example, two stackable entries of 2 and 3
							// become one entry of 5, while non-stackable repeats each get their
							// own grid.
							AwardItem award = m_item.Find((search) => { return search.item_id == info.items[i].item_id; });
							if (award != null && award.Entry.MaxNumber > 1)
							{
								award.item_num += info.items[i].item_num;
							}
							else
							{
								AwardItem item = new AwardItem();
								item.item_id = (uint)info.items[i].item_id;
								item.item_num = (uint)info.items[i].item_num;
								m_item.Add(item);
							}
						}
						
						// Sorting is descending by Quality and the trim keeps the first
						// MaxInsItemNum (3) entries of that order. The first-pass award, money and
						// exp are added only after the trim, so at most 3 + 1 + 1 + 1 = 6 entries
						// fill ItemGrid_0 to ItemGrid_5, matching MaxShowItemNum.
						m_item.Sort(new Comparison<AwardItem>(CompareResultItem));
						if (m_item.Count > MaxInsItemNum)
							m_item.RemoveRange(MaxInsItemNum, m_item.Count - MaxInsItemNum);
					}

					if (info.item_id != 0)
					{
						HasFirstAward = true;
						AwardItem item = new AwardItem();
						item.item_id = (uint)info.item_id;
						item.item_num = (uint)info.num;
						// Inserted at index 0 so the first-pass award always takes ItemGrid_0,
						// ahead of the quality-sorted drops.
						m_item.Insert(0, item);
					}
					if (ins.AwardMoney > 0)
					{
						AwardItem item = new AwardItem();
						item.item_id = 01005;
						item.item_num = (uint)ins.AwardMoney;
						m_item.Add(item);
					}

					if (ins.AwardExp > 0)
					{
						AwardItem item = new AwardItem();
						item.item_id = 1006;
						item.item_num = (uint)ins.AwardExp;
						m_item.Add(item);
					}
				}
			}
		}
	}
	/// <summary>
	/// Starts the 0.2-second tick that drives RetCityLastTime and shows the starting value right
	/// away, e.g. 10 seconds shows as 10.
	/// </summary>
	void BackTownTimeCountDown()
	{
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, RetCityLastTime, false);
		if (null == base.gameObject)
			return;
		string  msg = Localization.Get("Result_LastSecond");
		msg = string.Format(msg,(uint)m_LastTime);
		m_LastTimeLabel.text = msg;
	}
	/// <summary>
	/// Removing the timer stops RetCityLastTime from firing again after the panel closes and the
	/// instance exits.
	/// </summary>
	public void RetCityMap()
	{
		ClosePanel();
		UtilGlobalTimer._RemoveTimer(RetCityLastTime);
		InstanceUtil.ExitInstance();
	}
	public void RetCityLastTime()
	{
		// Each tick subtracts the timer interval. The cast to uint truncates, so 9.8 shows as 9,
		// and the exit runs once the value drops below zero.
		m_LastTime -= 0.2f;
		if (m_LastTime < 0)
		{
			RetCityMap();
			return;
		}

		if (null == base.gameObject)
			return;
		string msg = Localization.Get("Result_LastSecond");
		msg = string.Format(msg, (uint)m_LastTime);
		m_LastTimeLabel.text = msg;
	}

	/// <summary>
	/// Formats seconds with localized units and omits leading zero parts. For example, 3725 gives
	/// hour 1, minute 2 and second 5; 3605 still shows "0" minutes because an hour is present; 45
	/// shows seconds only.
	/// </summary>
	public static string TimeSecondToChinese(uint time)
	{
		string msg = "";
		uint hour = time / 3600;
		if (hour != 0)
			msg += hour.ToString() + Localization.Get("Instance_Hour");

		time -= hour * 3600;
		uint minite = time / 60;
		if (hour != 0 || minite != 0)
			msg += minite.ToString() + Localization.Get("Instance_Minite");

		uint second = time - minite * 60;
		msg += second.ToString() + Localization.Get("Instance_Second");
		return msg;
	}

	public void OnInstanceResult(object arg)
	{
		InstanceScoreClientCmd info = (InstanceScoreClientCmd)arg;
		// A result with zero use_times and zero score_level counts as a failure. A timeout leaves
		// the instance directly, and any other failure opens the fail panel.
		if (info.use_times == 0 && info.score_level == 0)
		{
			if ((uint)EINSCompleteType.END_TIME_OUT == info.result)
			{
				RetCityMap();
				return;
			}
			ClosePanel();
			InstanceFailResultPanel.Me.InstanceResultFail();
		}
		else
		{
			if (InstancePanel.Me != null)
			{
				// The result screen waits for the instance panel's effect to finish. If
				// InstancePanel.Me is null, nothing is shown.
				InstancePanel.Me.PlayerInstanceResultEffect(() =>
				{
					SingleInsResult(info);
				});
			}
		}
	}
	void ResetPlayerTexture()
	{
		var player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		Role curRole = player.GetValueT<Role>("Role");

		NGUIX_UITextureHolder backTexture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(this.gameObject, "BackTexture");
		if (null != backTexture)
		{
			// The back and front textures swap by role: the front one matches the current role,
			// and the back one uses the other role's texture.
			string newTextureName = Role.Role_Warrior == curRole ? "chengzhen-fashi" : "chengzhen-zhanshi";
			backTexture.ChangeTexture(newTextureName);
		}
		NGUIX_UITextureHolder frontTexture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(this.gameObject, "FrontTexture");
		if (null != frontTexture)
		{
			string newTextureName = Role.Role_Warrior == curRole ? "chengzhen-zhanshi" : "chengzhen-fashi";
			frontTexture.ChangeTexture(newTextureName);
		}
	}
	public void SingleInsResult(InstanceScoreClientCmd info)
	{
		ShowPanel();
		// Deferral path: WantShowPanel calls this method again with the stored command once the
		// gameObject is available.
		if (null == base.gameObject)
		{
			m_InstanceScoreClientCmd = info;
			m_WantShowType = WantShowPanelType.SingleInsResult_Defualt;
			return;
		}

		//胜利
		m_SingleResultObj.SetActive(true);
		ResetPlayerTexture();
        AwardFromResultInfo(info);
		m_FirstFlagObj.SetActive(false);
		m_ItemAwardObj.SetActive(true);
		int i = 0;
		for (int count = m_item.Count; i < count; ++i)
		{
			// Each award becomes a temporary client item so UIItemGrid can render it. Its count is
			// then overwritten with the awarded amount.
			uint tid = TSingleton<ItemManager>.Me.AddTempItemByBaseId(m_item[i].item_id);
			if (tid != 0)
			{
				m_TempItem.Add(tid);
				ClientItemData itemdata = TSingleton<ItemManager>.Me.GetTempItem(tid);
				itemdata.ServerData.item_base.num = m_item[i].item_num;

				GameObject itemGrid = CoreUtility.findGameObject(m_ItemAwardObj, "ItemGrid_" + i.ToString());
				itemGrid.SetActive(true);
				var uiItem = itemGrid.GetComponent<UIItemGrid>();
				GameObject moneyObj = CoreUtility.findGameObject(uiItem.gameObject, "MoneyCount");
				bool isMoneyOrExp = ItemUtil.IsMoneyOrExp(itemdata.ItemBaseID);
				if (null != moneyObj)
				{
					moneyObj.SetActive(isMoneyOrExp);
					if (isMoneyOrExp)
					{
						UILabel lable = moneyObj.GetComponent<UILabel>();
						if (null != lable)
						{
							// Large money or exp amounts are shown in units of 10000 with integer
							// division. For example, 125000 shows as "12" plus the Welfare_Wan
							// text when it exceeds ItemUtil.ExpMoneyDiffNum.
							if (m_item[i].item_num > ItemUtil.ExpMoneyDiffNum)
								lable.text = (m_item[i].item_num / 10000).ToString() + Localization.Get("Welfare_Wan");
							else
								lable.text = m_item[i].item_num.ToString();
						}
					}
				}
				GameObject countObj = CoreUtility.findGameObject(uiItem.gameObject, "Count");
				if (null != countObj)
					countObj.SetActive(!isMoneyOrExp);
				uiItem.SetGridItem(itemdata);

				UIControlUtil.SetLabelText(uiItem.gameObject, "Name",
											ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemdata.ClientData.Quality)
											+ itemdata.ClientData.ShortName);
			}
		}
		m_ItemAwardObj.SetActive(false);
		// i continues from the last filled index, so only the unused slots up to MaxShowItemNum
		// are hidden.
		for (; i < MaxShowItemNum; ++i)
		{
			GameObject itemGrid = CoreUtility.findGameObject(m_ItemAwardObj, "ItemGrid_" + i.ToString());
			if (null != itemGrid)
				itemGrid.SetActive(false);
		}

		// Capped at 3 because the single result has only Star_0 to Star_2.
		m_MaxStarNum = (uint)ResetSingleComplete(info);
		if (m_MaxStarNum > 3)
			m_MaxStarNum = 3;
		StartSingleStarAni();
	}
	/// <summary>
	/// Fills the three condition rows and returns how many are met. The first condition is always
	/// met, so the result is 1 to 3.
	/// </summary>
	int ResetSingleComplete(InstanceScoreClientCmd info)
	{
		string[] iconStr = new string[3];
		iconStr[0] = Localization.Get("Result_Complete1");
		iconStr[1] = Localization.Get("Result_Complete2");
		iconStr[1] = string.Format(iconStr[1], info.hp_request); //语言包有变量
		iconStr[2] = Localization.Get("Result_Complete3");
		iconStr[2] = string.Format(iconStr[2], info.time_request); //语言包有变量

		bool[] flag = new bool[3];
		flag[0] = true;
		flag[1] = info.got_hp_request != 0;
		flag[2] = info.got_time_request != 0;

		int finishNum = 0;
		for (byte i = 0; i < 3; ++i)
		{
			var obj = CoreUtility.findGameObject(m_LimitsObj, "Limint_" + i.ToString());
			if (null != obj)
			{
				obj.SetActive(true);
				UIControlUtil.SetLabelText(obj, "Des", iconStr[i]);
				string starLabelTxt = "";
				if (flag[i])
				{
					// These prefixes are NGUI color tags that tint the state label.
					starLabelTxt = "[FFFFFF]";
					starLabelTxt += Localization.Get("Result_Complete");
					finishNum++;
				}
				else
				{
					starLabelTxt = "[C32900]";
					starLabelTxt += Localization.Get("Result_NotAchieved");
				}
				UIControlUtil.SetLabelText(obj, "StateLabel", starLabelTxt);
				UISprite starSpr = CoreUtility.findGameObjectComponent<UISprite>(obj, "StateSpr");
				if (null != starSpr)
					starSpr.spriteName = (flag[i] ? "star_m_01" : "star_m_02");
			}
		}

		// Row Limint_3 is only used by the four legend conditions, so it is hidden for single
		// results.
		GameObject TimeObj = CoreUtility.findGameObject(m_LimitsObj, "Limint_3");
		if (null != TimeObj)
			TimeObj.SetActive(false);

		int completeNum = 0;
		for (int i = 0; i < flag.Length; ++i)
		{
			if (flag[i])
				completeNum++;
		}
		return completeNum;
	}
	/// <summary>
	/// Hides all three stars and then starts the chain at star 0. The return view appears after 0.5
	/// s plus 0.2 s per star, e.g. 1.1 s for 3 stars, whether or not the chain has finished.
	/// </summary>
	void StartSingleStarAni()
	{
		for (int i = 0; i < 3; ++i)
		{
			var obj = CoreUtility.findGameObject(m_SingleResultObj, "Star_" + i.ToString());
			if (null != obj)
				obj.SetActive(false);
		}

		m_CurStar = 0;
		StartSingleStarAni(m_CurStar);

		//开始播放挑战成功，准备返回
		TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(
			0.5f + m_MaxStarNum * 0.2f,
			ShowSingleReturn,
			false);

	}

	void OnSingleStarAniEnd()
	{
		if (null != m_ShakeTween)
			m_ShakeTween.Play(true);
		// m_CurStar is shared with the pending lambda, so each tween end advances exactly one star
		// and schedules the next one 0.3 s later until m_MaxStarNum is reached.
		if (++m_CurStar < m_MaxStarNum)
			UtilGlobalTimer._AddOnceTimer(0.3f, () =>
				{
					StartSingleStarAni(m_CurStar);
				}, false);
	}

	void StartSingleStarAni(uint index)
	{
		var obj = CoreUtility.findGameObject(m_SingleResultObj, "Star_" + index.ToString());
		if (null != obj)
		{
			obj.SetActive(true);
			TweenScale tweener = obj.GetComponent<TweenScale>();
			if (null != tweener)
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
		// The star sound is delayed 0.15 s after the tween starts. If the clip entry is missing,
		// an empty name is passed.
		TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(
			0.15f,
			() =>
			{
				SoundClipEntry list = RCD.SoundClipEntry((int)Soundclip.UIInsResultStar1);
				string name = null != list ? list.Name : "";
				SoundUtil.PlaySound(name);
			},
			false);
	}

	/// <summary>
	/// Sets the countdown to 10 seconds before BackTownTimeCountDown reads it for the first label.
	/// </summary>
	void ShowSingleReturn()
	{
		m_LastTime = 10;

		m_BottomBgObj.SetActive(true);
		m_ItemAwardObj.SetActive(true);
		m_ReturnBtnObj.SetActive(true);

		m_FirstFlagObj.SetActive(HasFirstAward);
		BackTownTimeCountDown();
	}

    public void OnAwardTaskInstanceResult(AwardTaskInstanceResultClientCmd cmd)
    {
        if (cmd.success != 0)
        {
			// Success needs both panels present. Otherwise nothing is shown.
			if (AwardTaskResultPanel.Me != null && InstancePanel.Me != null)
			{
				InstancePanel.Me.PlayerInstanceResultEffect(() =>
				{
					AwardTaskResultPanel.Me.ShowPanel();
				});
			}
        }
        else
        {
            ClosePanel();
            InstanceFailResultPanel.Me.InstanceResultFail();

            //show失败面板
        }
    }

    public void OnLegendTaskInstanceResult(LegendTaskInstanceResultClientCmd cmd)
    {
        if (cmd.success != 0)
        {
            LegendTaskResult();
        }
        else
        {
            ClosePanel();
            InstanceFailResultPanel.Me.InstanceResultFail();
            //show失败面板
        }
    }

    /// <summary>
    /// Legend results reuse the same Limint rows, including Limint_3, and show no item grid. The
    /// data comes from the stored TaskMsg result, not from the command passed in.
    /// </summary>
    void LegendTaskResult()
    {
        ShowPanel();
        if (null == base.gameObject)
        {
            m_WantShowType = WantShowPanelType.LegendTaskResult;
            return;
        }

        m_LegendResultObj.SetActive(true);
        for (int i = 0; i < LegendConditionNum; ++i)
        {
            GameObject itemGrid = CoreUtility.findGameObject(m_LegendResultObj, "Star_" + i.ToString());
            if (null != itemGrid)
                itemGrid.SetActive(false);
        }

        var cmd = TSingleton<Network.MsgDataHolder.TaskMsg>.Me.m_Result;
        uint finishNum = 0;
        if (null != cmd)
        {
            QuestLegend tempEntry = RCD.QuestLegend(cmd.id);
            // StarTarget is split on ';', and its i-th part describes condition i, so it needs at
            // least LegendConditionNum parts.
            string[] questTxt = tempEntry.StarTarget.Split(';');
            for (byte i = 0; i < LegendConditionNum; ++i)
            {
                // A status value of 1 marks a condition as met, and any other value counts as not
                // achieved.
                bool flag = cmd.status[i] == 1;
                if (flag) finishNum++;

                var obj = CoreUtility.findGameObject(m_LimitsObj, "Limint_" + i.ToString());
                if (null != obj)
                {
                    obj.SetActive(true);
                    UIControlUtil.SetLabelText(obj, "Des", questTxt[i]);
                    string starLabelTxt = "";
                    if (flag)
                    {
                        starLabelTxt = "[FFFFFF]";
                        starLabelTxt += Localization.Get("Result_Complete");
                    }
                    else
                    {
                        starLabelTxt = "[C32900]";
                        starLabelTxt += Localization.Get("Result_NotAchieved");
                    }
                    UIControlUtil.SetLabelText(obj, "StateLabel", starLabelTxt);
                    UISprite starSpr = CoreUtility.findGameObjectComponent<UISprite>(obj, "StateSpr");
                    if (null != starSpr)
						starSpr.spriteName = (flag ? "star_m_01" : "star_m_02");
                }
            }
        }

        m_MaxStarNum = finishNum;
        m_CurStar = 0;
        // With no met conditions, or no stored result, no star animates and the return view
        // appears after 0.5 s.
        if (m_MaxStarNum > 0)
            StartLegendStarAni(m_CurStar);

        //开始播放挑战成功，准备返回
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(
            0.5f + m_MaxStarNum * 0.2f,
            ShowLegendReturn,
            false);

    }

    void StartLegendStarAni(uint index)
    {
        var obj = CoreUtility.findGameObject(m_LegendResultObj, "Star_" + index.ToString());
        if (null != obj)
        {
            obj.SetActive(true);
            TweenScale tweener = obj.GetComponent<TweenScale>();
            if (null != tweener)
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(
            0.15f,
            () =>
            {
                SoundClipEntry list = RCD.SoundClipEntry((int)Soundclip.UIInsResultStar1);
                string name = null != list ? list.Name : "";
                SoundUtil.PlaySound(name);
            },
            false);
    }

    void OnLegendStarAniEnd()
    {
        if (null != m_ShakeTween)
            m_ShakeTween.Play(true);
        // Same chaining as OnSingleStarAniEnd, but on the legend star objects.
        if (++m_CurStar < m_MaxStarNum)
            UtilGlobalTimer._AddOnceTimer(0.3f, () =>
            {
                StartLegendStarAni(m_CurStar);
            }, false);
    }

    /// <summary>
    /// Unlike ShowSingleReturn, this leaves the award area and first-pass flag hidden.
    /// </summary>
    void ShowLegendReturn()
    {
        m_LastTime = 10;

        m_BottomBgObj.SetActive(true);
        m_ReturnBtnObj.SetActive(true);

        BackTownTimeCountDown();
    }

	public void X()
	{
		//测试用
		InstanceScoreClientCmd info = new InstanceScoreClientCmd();
		info.use_times = 180000;
		info.score_level = 3;
		info.item_num = 5;
		info.items = new AwardItem[info.item_num];
		info.time_request = 10;
		info.got_time_request = 1;
		info.got_hp_request = 1;
		for (int i = 0; i < info.item_num; ++i)
		{
			AwardItem award = new AwardItem();
			// The int overload of Random.Range excludes the upper bound, so the ids fall in 2026
			// to 2030.
			int ran = UnityEngine.Random.Range(2026, 2031);
			award.item_id = (uint)ran;
			award.item_num = 1;
			info.items[i] = award;
		}
		SingleInsResult(info);
	}

	GameObject	m_SingleResultObj;
	GameObject	m_LegendResultObj;
	GameObject	m_ItemAwardObj;
	GameObject	m_FirstFlagObj;
	GameObject	m_ReturnBtnObj;
	GameObject	m_BottomBgObj;
	GameObject	m_LimitsObj;
	UIPlayTween	m_ShakeTween;
	UILabel		m_LastTimeLabel;
	/// <summary>
	/// Seconds left before leaving the instance, counted down in steps of 0.2.
	/// </summary>
	float		m_LastTime;
	/// <summary>
	/// Set when the result carries a first-pass award, and controls the first-pass flag in
	/// ShowSingleReturn.
	/// </summary>
	bool		HasFirstAward;
	/// <summary>
	/// Star count for the active animation chain, shared by the single and legend paths.
	/// </summary>
	uint		m_MaxStarNum;
	uint		m_CurStar;

    /// <summary>
    /// Award entries shown in grid order, rebuilt by AwardFromResultInfo and cleared in OnDisable.
    /// </summary>
    List<AwardItem> m_item = new List<AwardItem>();

	/// <summary>
	/// Single result held until WantShowPanel can display it.
	/// </summary>
	InstanceScoreClientCmd m_InstanceScoreClientCmd;
    WantShowPanelType m_WantShowType;

    /// <summary>
    /// Ids of the temporary items created for the award grids.
    /// </summary>
    List<uint> m_TempItem = new List<uint>();

    enum WantShowPanelType
    {
        SingleInsResult_Defualt = 0,
        LegendTaskResult = 1,
    }

    /// <summary>
    /// Number of legend conditions, matching rows Limint_0 to Limint_3 and stars Star_0 to Star_3.
    /// </summary>
    public const uint LegendConditionNum = 4;

}
