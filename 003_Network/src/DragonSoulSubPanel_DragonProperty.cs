/*
 * Shows a dragon soul's stats, stat stars, skill slots and quality-advance progress, and sends
 * quality-advance requests. ShowSubPanel records the soul's this_id, level and quality, so the
 * next call can fire a level or quality change effect, and then fills every section from that one
 * DragonSoulData. Holding the feed button runs AdvancePressTimer, which re-reads the soul from
 * DragonSoulManager by m_CurrSoulId on each tick and switches to larger batches after ten seconds.
 * A child upgrade page opens for the same soul and is closed whenever this panel is enabled.
 */
using System;
using UnityEngine;

public class DragonSoulSubPanel_DragonProperty : SubPanelBase
{
	/// <summary>
	/// this_id of the shown soul, which every advance path uses to look the soul up; it is set to 0
	/// when the panel is disabled, closed or given no soul.
	/// </summary>
	private ushort m_CurrSoulId;

	/// <summary>
	/// Realtime start of the current feed-button hold, used to switch AdvancePressTimer to batches
	/// of 10.
	/// </summary>
	private float m_StartAdvanceTime;

	/// <summary>
	/// Level and quality from the last ShowSubPanel call, compared on the next call to choose which
	/// change effect to fire.
	/// </summary>
	private ushort m_OldLevel;

	private ushort m_OldQuality;

	private DragonSoulSubPanel_DragonUpgrade SubPanelDragonUpgrade;

	/// <summary>
	/// Both press and release of FeedButton go to OnAdvancePress through onPress, which drives the
	/// hold-to-feed timer.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		GameObject feedButton = CoreUtility.findGameObjectX(base.gameObject, "DragonSoulQuality.FeedButton");
		UIEventListener listener = CoreUtility.AttachUniqueComponent<UIEventListener>(feedButton);
		if (null != listener)
		{
			listener.onPress = new UIEventListener.BoolDelegate(this.OnAdvancePress);
		}
		this.SubPanelDragonUpgrade = CoreUtility.AttachUniqueComponent<DragonSoulSubPanel_DragonUpgrade>(CoreUtility.findGameObjectX(base.gameObject, "PropertyBG.LevelValGroup.DragonSoulUpgradePage"));
	}

	/// <summary>
	/// The upgrade page always starts closed when this panel is shown.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		this.SubPanelDragonUpgrade.CloseSubPanel();
	}

	/// <summary>
	/// Clears the shown soul and stops any hold timer, so feeding cannot continue while the panel
	/// is hidden.
	/// </summary>
	public override void OnDisable()
	{
		this.m_CurrSoulId = 0;
		base.OnDisable();
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.AdvancePressTimer));
		this.m_StartAdvanceTime = 0f;
	}

	/// <summary>
	/// The effect fires only when a soul was already shown. A level change takes precedence over a
	/// quality change, so a call where both changed fires only AddLevel. The id is cleared before
	/// the null check, so a null soul leaves the panel with no soul while keeping its visibility as
	/// it was.
	/// </summary>
	public void ShowSubPanel(DragonSoulData soul)
	{
		if (this.m_CurrSoulId != 0 && soul != null)
		{
			if (soul.level != this.m_OldLevel)
			{
				UtilGlobalEvent._TriggerEvent(GlobalEvent.DragonSoulInfoChangeEffect, DragonSoulInfoType.GetDragonSoulInfoType_AddLevel);
			}
			else if (soul.quality != this.m_OldQuality)
			{
				UtilGlobalEvent._TriggerEvent(GlobalEvent.DragonSoulInfoChangeEffect, DragonSoulInfoType.GetDragonSoulInfoType_AddQuality);
			}
		}
		this.m_CurrSoulId = 0;
		if (soul == null)
		{
			return;
		}
		this.m_OldLevel = soul.level;
		this.m_OldQuality = (ushort)soul.quality;
		base.gameObject.SetActive(true);
		this.m_CurrSoulId = soul.this_id;
		this.SetProperty(soul);
		this.SetProgressGroup(soul);
		this.SetSkillGroup(soul);
	}

	public void UpdateCurrDragonSoul()
	{
	}

	public void CloseSubPanel()
	{
		base.gameObject.SetActive(false);
		this.m_CurrSoulId = 0;
	}

	/// <summary>
	/// Fills labels and two progress bars from soul, where each bar is current over needed:
	/// cur_quality_exp 3 of need_stone 12 shows "3/12" and a value of 0.25. The crystal label
	/// always shows 1 over the owned count of the soul's grade stone, matching the single stone one
	/// click sends.
	/// </summary>
	private void SetProperty(DragonSoulData soul)
	{
		CoreUtility.findGameObject(base.gameObject, "PropertyBG");
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "Level").text = soul.level.ToString();
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "Step").text = Localization.Get("Soul_Quality" + soul.quality.ToString());
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "Attack").text = soul.attack.ToString();
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "AttackPer").text = soul.attack_add.ToString();
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "Life").text = soul.life.ToString();
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "LifePer").text = soul.life_add.ToString();
		// Speed is converted by ConfigToUnity3DSpeed and shown with one decimal inside a localized
		// format string.
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "Speed").text = string.Format(Localization.Get("Soul_SpeedVal"), ConfigUtil.ConfigToUnity3DSpeed((int)soul.speed).ToString("F1"));
		string text = Localization.Get("Soul_TransTips");
		text = string.Format(text, soul.translate_time);
		CoreUtility.findGameObjectComponent<UILabel>(base.gameObject, "LifeTime").text = text;
		CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "DragonSoulQuality.DragonSoulQualityExp").text = soul.cur_quality_exp.ToString() + "/" + soul.need_stone.ToString();
		(CoreUtility.findGameObjectComponentX<UISlider>(base.gameObject, "DragonSoulQuality.Progress") as UIProgressBar).value = (float)soul.cur_quality_exp / (float)soul.need_stone;
		CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "DragonSoulQuality.LastCostCrystalNum").text = "1/" + TSingleton<ItemManager>.Me.GetItemCount((uint)soul.Entry.AddGradeStoneId, PackageSubType.PackageSubType_Common).ToString();
		CoreUtility.findGameObjectComponentX<UILabel>(base.gameObject, "PropertyBG.LevelValGroup.DragonSoulExp").text = soul.cur_exp.ToString() + "/" + soul.need_exp.ToString();
		(CoreUtility.findGameObjectComponentX<UISlider>(base.gameObject, "PropertyBG.LevelValGroup.Progress") as UIProgressBar).value = (float)soul.cur_exp / (float)soul.need_exp;
	}

	/// <summary>
	/// Each of the three rows has ten stars named Sprite_1 to Sprite_10; the first N use the filled
	/// sprite and the rest use the empty one. With attack_bean_num 4, stars 1 to 4 are filled and 5
	/// to 10 are empty, and values above 10 fill all ten.
	/// </summary>
	private void SetProgressGroup(DragonSoulData soul)
	{
		GameObject progressGroup = CoreUtility.findGameObject(base.gameObject, "ProgressGroup");
		int beans = (int)soul.attack_bean_num;
		GameObject damageProgress = CoreUtility.findGameObject(progressGroup, "Damage_progress");
		for (int i = 1; i <= 10; i++)
		{
			UISprite star = CoreUtility.findGameObject(damageProgress, "Sprite_" + i.ToString()).GetComponent<UISprite>();
			if (i <= beans)
			{
				star.spriteName = "star_s_01";
			}
			else
			{
				star.spriteName = "star_s_02";
			}
		}
		beans = (int)soul.hp_bean_num;
		GameObject existProgress = CoreUtility.findGameObject(progressGroup, "Exist_progress");
		for (int j = 1; j <= 10; j++)
		{
			UISprite star = CoreUtility.findGameObject(existProgress, "Sprite_" + j.ToString()).GetComponent<UISprite>();
			if (j <= beans)
			{
				star.spriteName = "star_s_01";
			}
			else
			{
				star.spriteName = "star_s_02";
			}
		}
		beans = (int)soul.speed_bean_num;
		GameObject speedProgress = CoreUtility.findGameObject(progressGroup, "Speed_progress");
		for (int k = 1; k <= 10; k++)
		{
			UISprite star = CoreUtility.findGameObject(speedProgress, "Sprite_" + k.ToString()).GetComponent<UISprite>();
			if (k <= beans)
			{
				star.spriteName = "star_s_01";
			}
			else
			{
				star.spriteName = "star_s_02";
			}
		}
	}

	/// <summary>
	/// An open slot shows the skill icon, or the add placeholder when no skill row was found, and
	/// hides the level-limit label; a locked slot hides the icon and shows that label.
	/// </summary>
	private void SetSkillInfo(GameObject skill, DragonSkill entry, ushort group, bool open)
	{
		UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(skill, "DsSkillIcon");
		if (open)
		{
			icon.enabled = true;
			if (entry == null)
			{
				icon.spriteName = "add_01";
			}
			else
			{
				icon.spriteName = entry.Image;
			}
			CoreUtility.findGameObjectComponent<UILabel>(skill, "LevelLimit").enabled = false;
			return;
		}
		icon.enabled = false;
		CoreUtility.findGameObjectComponent<UILabel>(skill, "LevelLimit").enabled = true;
	}

	/// <summary>
	/// Each slot unlocks when the soul's level reaches the Level of its UIControlEnable row, 110,
	/// 111 or 112; the icon comes from the DragonSkill row for the soul's skill id and level.
	/// </summary>
	private void SetSkillGroup(DragonSoulData soul)
	{
		GameObject skillGroup = CoreUtility.findGameObject(base.gameObject, "SkillGroup");
		UIControlEnable birthEnable = RCD.UIControlEnable(110);
		UIControlEnable deathEnable = RCD.UIControlEnable(111);
		UIControlEnable bigEnable = RCD.UIControlEnable(112);
		this.SetSkillInfo(CoreUtility.findGameObject(skillGroup, "BirthSkill"), RCD.DragonSkill(soul.translate_skill.id, soul.translate_skill.level), soul.Entry.Group, soul.level >= birthEnable.Level);
		this.SetSkillInfo(CoreUtility.findGameObject(skillGroup, "DeathSkill"), RCD.DragonSkill(soul.end_translate_skill.id, soul.end_translate_skill.level), soul.Entry.Group, soul.level >= deathEnable.Level);
		this.SetSkillInfo(CoreUtility.findGameObject(skillGroup, "BigSkill"), RCD.DragonSkill(soul.big_skill.id, soul.big_skill.level), soul.Entry.Group, soul.level >= bigEnable.Level);
	}

	/// <summary>
	/// Single-step advance: refuses with a message at quality 5 or more. With no grade stone it
	/// shows a message and the fast-get panel for that stone; otherwise it sends a request for one
	/// stone.
	/// </summary>
	private void OnAdvanceClick()
	{
		DragonSoulData dragonSoulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(this.m_CurrSoulId);
		if (dragonSoulData == null)
		{
			return;
		}
		if ((int)dragonSoulData.quality >= 5)
		{
			if (BroadcastPanel.Me != null)
			{
				BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("DragonSoulPanel_DsQualityIsFullDes"));
			}
			return;
		}
		if (TSingleton<ItemManager>.Me.GetItemCount((uint)dragonSoulData.Entry.AddGradeStoneId, PackageSubType.PackageSubType_Common) <= 0u)
		{
			if (BroadcastPanel.Me != null)
			{
				BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("DragonSoulPanel_DsCrystalNumIsNoEoughDes"));
			}
			ItemFastGotPanel.Me.Show(ItemFastGotType.DragonStone, (uint)dragonSoulData.Entry.AddGradeStoneId);
			return;
		}
		AddQualityDragonSoulClientCmd addQualityDragonSoulClientCmd = default(AddQualityDragonSoulClientCmd);
		addQualityDragonSoulClientCmd.this_id = this.m_CurrSoulId;
		addQualityDragonSoulClientCmd.num = 1u;
		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.ADD_QUALITY_DRAGON_SOUL_CLIENTCMD_S, addQualityDragonSoulClientCmd);
	}

	/// <summary>
	/// Stops itself at quality 5 or when no grade stones are left. For the first 10 seconds of a
	/// hold it sends one stone per tick; after that it sends 10, or just the remainder when within
	/// 10 of need_stone, so cur_quality_exp 95 with need_stone 100 sends 5. The tick whose send
	/// reaches need_stone is the last one and removes the timer.
	/// </summary>
	private void AdvancePressTimer()
	{
		DragonSoulData dragonSoulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(this.m_CurrSoulId);
		if (dragonSoulData == null)
		{
			return;
		}
		if ((int)dragonSoulData.quality >= 5)
		{
			UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.AdvancePressTimer));
			return;
		}
		if (TSingleton<ItemManager>.Me.GetItemCount((uint)dragonSoulData.Entry.AddGradeStoneId, PackageSubType.PackageSubType_Common) <= 0u)
		{
			UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.AdvancePressTimer));
			return;
		}
		uint numStone = 0u;
		bool lastBatch = false;
		if (Time.realtimeSinceStartup - this.m_StartAdvanceTime > 10f)
		{
			if (dragonSoulData.cur_quality_exp + 10u >= dragonSoulData.need_stone)
			{
				lastBatch = true;
				numStone = (uint)(dragonSoulData.need_stone - dragonSoulData.cur_quality_exp);
			}
			else
			{
				numStone = 10u;
			}
		}
		else
		{
			numStone = 1u;
			if (dragonSoulData.cur_quality_exp + 1u >= dragonSoulData.need_stone)
			{
				lastBatch = true;
			}
		}
		AddQualityDragonSoulClientCmd addQualityDragonSoulClientCmd = default(AddQualityDragonSoulClientCmd);
		addQualityDragonSoulClientCmd.this_id = this.m_CurrSoulId;
		addQualityDragonSoulClientCmd.num = numStone;
		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.ADD_QUALITY_DRAGON_SOUL_CLIENTCMD_S, addQualityDragonSoulClientCmd);
		if (lastBatch)
		{
			UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.AdvancePressTimer));
		}
	}

	/// <summary>
	/// A press records the start time and restarts the timer, removing any earlier one first so
	/// ticks do not double up; a release stops it. Presses with no soul found or at quality 5 or
	/// more start nothing.
	/// </summary>
	public void OnAdvancePress(GameObject go, bool state)
	{
		if (state)
		{
			DragonSoulData dragonSoulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(this.m_CurrSoulId);
			if (dragonSoulData == null)
			{
				return;
			}
			if ((int)dragonSoulData.quality >= 5)
			{
				return;
			}
			this.m_StartAdvanceTime = Time.realtimeSinceStartup;
			UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.AdvancePressTimer));
			UtilGlobalTimer._AddTimer(0.15f, new UtilTimer.OnTimerCallback(this.AdvancePressTimer), false);
		}
		else
		{
			UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.AdvancePressTimer));
		}
	}

	/// <summary>
	/// Opens the upgrade page with the current soul looked up fresh from DragonSoulManager.
	/// </summary>
	private void OnUpLevelButtonClick()
	{
		this.SubPanelDragonUpgrade.ShowSubPanel(TSingleton<DragonSoulManager>.Me.getDsDataByThisId(this.m_CurrSoulId));
	}
}
