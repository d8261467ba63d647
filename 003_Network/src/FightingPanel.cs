/*
 * Runs the in-instance combat UI. It covers the skill shortcut buttons and their cooldown masks,
 * three dragon-soul transform slots with cooldowns, the big-skill icon, boss HP, an instance
 * countdown, an HP purchase button and an auto-fight toggle. The constructor subscribes to global
 * events, and entering a Fight or FightRace map connects player property watchers and shows the
 * panel. OnEnable adds the panel to the panel manager's update list, registers the HP-purchase
 * reply handler and requests purchase info; OnDisable undoes the list and handler registration.
 * Update, timers and events then refresh the widgets, and many steps pass HP-use, transform and
 * big-skill availability to the auto-fight component.
 */
using Network;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightingPanel : PanelBase
{
    /// <summary>
    /// Points at the most recently constructed panel, so other code can reach the panel through
    /// this static field.
    /// </summary>
    public static FightingPanel Me;
    /// <summary>
    /// Realtime of the last HP purchase request actually sent. It gates the 2-second throttle in
    /// OnBuyHpPoint and drives the cooldown mask in UpdateHpColdDown.
    /// </summary>
    private float m_LastBuyHpPointTime;
    /// <summary>
    /// Logic id of the boss whose HP bar may be shown, parsed from the instance finish condition.
    /// Zero means no boss is tracked, and UpdateBossHp then ignores every call.
    /// </summary>
    private uint m_FinishBossLogicId;
    private GameObject FightRoot;
    private GameObject UiExceptExit;
    /// <summary>
    /// Alias for whichever of the right or center label EnableCountDown picked; the countdown timer
    /// writes its text here.
    /// </summary>
    private UILabel CountDownText;
    private UILabel RightCountDownText;
    private UILabel CenterCountDonwText;
    private UISprite DragonFightBg;
    /// <summary>
    /// Realtime at which StartCountDown was called; the timer subtracts it to get elapsed seconds.
    /// </summary>
    private float StartCountDownTime;
    /// <summary>
    /// Total countdown length in seconds, as passed to StartCountDown.
    /// </summary>
    private float CountDownTime;
    /// <summary>
    /// Gates the countdown timer callback. OnEnable reapplies it through EnableCountDown so the
    /// label state survives a disable and re-enable.
    /// </summary>
    private bool IsCountDown;
    private GameObject BackTownObj;
    private GameObject BuyHpParent;
    private GameObject BossHpSlider;
    private GameObject EnemyDirect;
    private FightingSubPanel_BossHP SubPanelBossHp;
    private FightingSubPanel_EnemyDirect SubPanelEnemyDirect;
    private UISprite DragonBigSkill;
    protected bool IsUniqueSkillUse;
    private GameObject AutoFightButtonObj;
    /// <summary>
    /// Realtime of the latest press or auto-repeat of shortcut slot 0; -1 means the button is not
    /// held.
    /// </summary>
    private float m_LastShortcut0PressTime = -1f;
    /// <summary>
    /// Realtime at which the current hold of slot 0 began, used to stop auto-repeat after 20
    /// seconds; -1 when not held.
    /// </summary>
    private float m_StartShortcut0PressTime = -1f;

    public FightingPanel()
    {
        // Set before the event registrations so handlers can already reach the panel through Me.
        FightingPanel.Me = this;
        // Shortcut changes redraw all four slot icons; the handler itself skips work while the
        // panel is inactive.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnMainPlayerShotcutChanged, new UtilEventHandler(this.ResetAllShortCutImage));
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnSyncInstanceStatus, new UtilEventHandler(this.OnSyncInstanceStatus));
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, new UtilEventHandler(this.OnRunHandler_Enter));
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnInstanceEnd, new UtilEventHandler(this.OnInstanceEnd));
    }

    private void ConnectProperties()
    {
        // Nothing is connected if the base component is missing, so the OperaId and InstanceId
        // watchers stay off until a later call finds it.
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (playerComponent != null)
        {
            playerComponent.ConnectProperty("OperaId", new UtilPropertyOnValueChanged(this.OnMainPlayerOperaIdChanged));
            // Runs the OperaId handler once right away, so FightRoot visibility matches the
            // current value before any change arrives.
            this.OnMainPlayerOperaIdChanged(null, null, null);
            // Unlike OperaId, InstanceId gets no immediate call, so only later changes refresh the
            // analytics levels and soul icons.
            playerComponent.ConnectProperty("InstanceId", new UtilPropertyOnValueChanged(this.OnMainPlayerInstanceIdChanged));
        }
    }

    public void OnEnableFightUiExcpetExit(bool enable)
    {
        if (null != this.UiExceptExit)
        {
            this.UiExceptExit.SetActive(enable);
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    /// <summary>
    /// Clears the countdown flag so the countdown timer stops updating the label. It then ends
    /// auto-fight and redraws the toggle sprite.
    /// </summary>
    private void OnInstanceEnd(object arg)
    {
        this.IsCountDown = false;
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        if (playerComponent != null)
        {
            playerComponent.FinishAutoFight();
            this.ResetAutoFightButtonState();
        }
    }

    /// <summary>
    /// Toggles auto-fight. Turning it off always succeeds. Turning it on needs the RCD.Some()
    /// record and a player Level at or above its AutoFightLevel; otherwise a red system chat line
    /// names the required level and the button is left as it is.
    /// </summary>
    private void OnAutoFightButtonClick()
    {
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        if (playerComponent != null)
        {
            if (playerComponent.IsOn)
            {
                playerComponent.FinishAutoFight();
            }
            else
            {
                Some entity = RCD.Some();
                if (entity == null)
                {
                    return;
                }
                EntityBaseComponent component2 = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
                uint valueT = component2.GetValueT<uint>("Level", 0);
                if (valueT < entity.AutoFightLevel)
                {
                    string str = Localization.Get("AutoFiht_OpenLevel");
                    // The localized text carries a format placeholder that receives the required
                    // level.
                    str = string.Format(str, entity.AutoFightLevel);
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + str);
                    return;
                }
                playerComponent.StartAutoFight();
            }
            // Reached after either toggle branch, so the sprite reflects the new IsOn state.
            this.ResetAutoFightButtonState();
        }
    }

    /// <summary>
    /// Sends a request to buy HP with stones, at most once every 2 realtime seconds. It is skipped
    /// while DragsoulTransId is nonzero or while the player carries the fighting state. The
    /// timestamp moves only when a request goes out, so blocked attempts do not restart the
    /// cooldown.
    /// </summary>
    private void OnBuyHpPoint()
    {
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        // Example: last send at 100.0 and now 101.5 gives 1.5, which is under 2, so nothing
        // happens; at 102.0 the request is allowed.
        if ((realtimeSinceStartup - this.m_LastBuyHpPointTime) >= 2f)
        {
            MainPlayerBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if ((playerComponent != null) && (playerComponent.GetValueT<uint>("DragsoulTransId", 0U) == 0))
            {
                if (playerComponent.HasEntityState(EntityStateIndex.ES_FIGHTING))
                {
                    return;
                }
                Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.USE_STONE_BUY_HP_INSTANCE_CLIENTCMD_C, null);
                this.m_LastBuyHpPointTime = realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Takes the slot index from the last character of the button's name, e.g. "Char_OKBtn_2" gives
    /// 2. Names that do not end in a digit are ignored, and only indices 0 to 3 fire the shortcut
    /// event.
    /// </summary>
    private void OnCharOKBtn(GameObject obj)
    {
        string name = obj.name;
        string keyStr = name.Substring(name.Length - 1, 1);
        int key = -1;
        if (int.TryParse(keyStr, out key) && (key < 4))
        {
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.ShortCutKeyClicked, key);
        }
    }

    /// <summary>
    /// Starts a hold of slot 0. Both timestamps are set, so tickShortcut0Press measures the first
    /// repeat from the press and the 20-second limit from the same moment.
    /// </summary>
    private void OnCharOKBtn0Press()
    {
        this.m_LastShortcut0PressTime = Time.realtimeSinceStartup;
        this.m_StartShortcut0PressTime = this.m_LastShortcut0PressTime;
    }

    /// <summary>
    /// Fires slot 0 once if less than 0.2 s has passed since the press or the latest auto-repeat,
    /// and then always ends the hold. Example: press at 10.0 and release at 10.1 gives 0.1, so it
    /// fires once; a hold with no repeat in the last 0.2 s fires nothing on release.
    /// </summary>
    private void OnCharOKBtn0Release()
    {
        if ((Time.realtimeSinceStartup - this.m_LastShortcut0PressTime) < 0.2f)
        {
            TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.ShortCutKeyClicked, 0);
        }
        this.m_LastShortcut0PressTime = -1f;
        this.m_StartShortcut0PressTime = -1f;
    }

    /// <summary>
    /// Requests a dragon-soul transform for the slot stored as IntValue in the object's
    /// NGUIX_UIUserData. Only slots 0 to 2 are accepted. The request is sent only when the slot's
    /// remaining cooldown is at most 0.001, so clicks during cooldown do nothing.
    /// </summary>
    private void OnDragonSoulClicked(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData component = obj.GetComponent<NGUIX_UIUserData>();
        if (null == component)
        {
            return;
        }
        int intValue = component.IntValue;
        if (intValue >= 3)
        {
            return;
        }
        ushort dragonSoulId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[intValue];
        if (TSingleton<DragonSoulManager>.Me.getDragonSoulLeftTime(intValue) <= 0.001f)
        {
            InstanceUtil.RequestDragonSoulTranslate(dragonSoulId);
        }
    }

    /// <summary>
    /// Leaves the instance without asking when the instance panel reports that CancelBalancePanel
    /// succeeded. Otherwise it shows a yes/no box whose yes runs ExitInstanceScene.
    /// </summary>
    private void OnLeaveInstanceClicked()
    {
        if ((InstancePanel.Me != null) && InstancePanel.Me.CancelBalancePanel())
        {
            this.ExitInstanceScene();
        }
        else
        {
            NoticeDelegate yesDelegate = new NoticeDelegate(this.ExitInstanceScene);
            PanelBase.ShowMessageBox(null, Localization.Get("IsExitBattleScence"), yesDelegate, null);
        }
    }

    /// <summary>
    /// Besides leaving, it cancels the target panel's arena countdown timer when that panel exists.
    /// </summary>
    private void ExitInstanceScene()
    {
        InstanceUtil.ExitInstance();
        if (InstanceTargetPanel.Me != null)
        {
            InstanceTargetPanel.Me.CancelTimerBeginArenaCountDown();
        }
    }

    /// <summary>
    /// Called when the player's InstanceId property changes. It reports the analytics level start
    /// for the new instance and rebuilds the dragon-soul slot icons while the panel object still
    /// exists.
    /// </summary>
    private void OnMainPlayerInstanceIdChanged(string PropertyID, object oldValue, object newValue)
    {
        this.UpdateDCLevels();
        if ((base.gameObject != null) && (null != base.gameObject))
        {
            this.UpdateDragonSoulCdIcon();
        }
    }

    private void OnMainPlayerOperaIdChanged(string PropertyID, object oldValue, object newValue)
    {
        if ((base.gameObject != null) && (null != base.gameObject))
        {
            this.UpdateMainPlayerOperaIdShow();
        }
    }

    /// <summary>
    /// FightRoot, which holds all combat controls, is shown only while OperaId is 0. Any nonzero
    /// value hides the whole combat UI.
    /// </summary>
    private void UpdateMainPlayerOperaIdShow()
    {
        MainPlayerBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != playerComponent)
        {
            uint operaId = playerComponent.GetValueT<uint>("OperaId", 0);
            this.FightRoot.SetActive(operaId == 0);
        }
    }

    /// <summary>
    /// Server reply carrying HP purchase counts and the next stone price. It is stored for
    /// SetBuyHpPoint and ToBuyHpPoint. Auto-fight may use HP only while free uses remain and the
    /// auto-fight settings panel has UseHp on. Example: used 1 of 3 free with UseHp on gives true;
    /// used 3 of 3 gives false.
    /// </summary>
    private void OnRetUseStoneBuyHpInfoClientCmd(Network.Message msg)
    {
        msg.ReadStruct<RetUseStoneBuyHpInfoClientCmd>(ref this.m_RetUseStoneBuyHpInfo);
        this.SetBuyHpPoint();
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        if ((null != playerComponent) && (AutoFightSetPanel.Me != null))
        {
            playerComponent.OnPlayerCanUseHp((this.m_RetUseStoneBuyHpInfo.used_times < this.m_RetUseStoneBuyHpInfo.free_times) && AutoFightSetPanel.Me.UseHp);
        }
    }

    /// <summary>
    /// Mirrors OnEnable: the panel leaves the update list and stops receiving purchase replies
    /// while disabled.
    /// </summary>
    public override void OnDisable()
    {
        PanelManager.Me.removePanelFromUpdateList(this);
        Network.Message.UnRegisterCommandHandler(new NetworkMessageParseCommand(this.OnRetUseStoneBuyHpInfoClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_USE_STONE_BUY_HP_INFO_CLIENTCMD_S);
        base.OnDisable();
    }

    public override void OnEnable()
    {
        PanelManager.Me.addPanelToUpdateList(this);
        this.BossHpSlider.SetActive(false);
        this.DragonBigSkill.gameObject.SetActive(false);
        // The handler is registered before the request on the next line is sent, so the reply has
        // a receiver.
        Network.Message.RegisterCommandHandler(new NetworkMessageParseCommand(this.OnRetUseStoneBuyHpInfoClientCmd), ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_USE_STONE_BUY_HP_INFO_CLIENTCMD_S);
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.GET_USE_STONE_BUY_HP_INFO_CLIENTCMD_C, null);
        base.OnEnable();
        // Zero makes realtime minus this at least 2 once the app has run 2 seconds, so the first
        // purchase after enabling is allowed and the cooldown mask shows empty.
        this.m_LastBuyHpPointTime = 0f;
        this.ResetAllShortCutImage(null);
        this.UpdateMainPlayerOperaIdShow();
        // Reapplies the stored countdown flag so the label matches the state from before the
        // disable.
        this.EnableCountDown(this.IsCountDown);
        this.OnEnableFightUiExcpetExit(true);
        this.ShowBackTownButtonByInsType();
    }

    /// <summary>
    /// Runs on every map entry. It connects the player property watchers. On maps other than Fight
    /// and FightRace it clears the player's InstanceId to 0. On fight maps it shows the auto-fight
    /// button with the right sprite and opens the panel.
    /// </summary>
    private void OnRunHandler_Enter(object arg)
    {
        this.ConnectProperties();
        MapFieldType currentMapFieldType = RunHandler.CurrentMapFieldType;
        bool on = (MapFieldType.Fight == currentMapFieldType) || (MapFieldType.FightRace == currentMapFieldType);
        if (!on)
        {
            EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != playerComponent)
            {
                playerComponent.SetValueT<uint>("InstanceId", 0);
            }
        }
        else
        {
            if (null != this.AutoFightButtonObj)
            {
                this.AutoFightButtonObj.SetActive(on);
                if (on)
                {
                    this.ResetAutoFightButtonState();
                }
            }
            this.ShowPanel();
        }
    }

    /// <summary>
    /// Redraws the four shortcut slots from the player's current skill shortcut keys, but only
    /// while the panel is active in the hierarchy. A key of 0 hides its slot. A key without client
    /// skill data leaves its slot as it was. Afterwards the dragon background on slot 0 follows the
    /// current transform.
    /// </summary>
    private void ResetAllShortCutImage(object arg)
    {
        if ((((null != base.gameObject) && (base.gameObject != null)) && (base.gameObject.activeInHierarchy && (null != base.gameObject))) && (null != base.gameObject))
        {
            MainPlayerSkillComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
            if (null != playerComponent)
            {
                ushort[] currentSkillShortCutKey = playerComponent.CurrentSkillShortCutKey;
                for (ushort i = 0; i < 4; i = (ushort) (i + 1))
                {
                    ClientSkillData data;
                    if (currentSkillShortCutKey[i] == 0)
                    {
                        this._SetShortCutDisable(i);
                        continue;
                    }
                    data = null;
                    playerComponent.m_ClientSkillData.TryGetValue(currentSkillShortCutKey[i], out data);
                    if (data != null)
                    {
                        this._SetShortcutImage(data.IconData, i);
                    }
                }
                uint valueT = playerComponent.GetValueT<uint>("DragsoulTransId", 0);
                // DragsoulTransId is narrowed to ushort for the lookup; no matching entry means no
                // transform, so the background is hidden.
                DragonSoulEntry entity = RCD.DragonSoulEntry((ushort) valueT);
                if (entity == null)
                {
                    this.DragonFightBg.gameObject.SetActive(false);
                }
                else
                {
                    this.DragonFightBg.gameObject.SetActive(true);
                    // The entry's Group indexes the background sprite table.
                    this.DragonFightBg.spriteName = ItemUtil.dragonSoul_fightBg[(int) entity.Group];
                }
            }
        }
    }

    /// <summary>
    /// Hides the shortcut slot whose child is named "Char_OKBtn_" plus the key; a missing child is
    /// skipped.
    /// </summary>
    private void _SetShortCutDisable(ushort key)
    {
        GameObject shortcut = CoreUtility.findGameObject(this.FightRoot, "Char_OKBtn_" + key.ToString());
        if (null != shortcut)
        {
            shortcut.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the slot and applies the icon from its atlas. If the atlas cannot be found, the object
    /// stays active but its sprite is disabled, so the slot has no visible icon.
    /// </summary>
    private void _SetShortcutImage(IconSource data, ushort key)
    {
        if (data != null)
        {
            GameObject obj2 = CoreUtility.findGameObject(this.FightRoot, "Char_OKBtn_" + key.ToString());
            if (null != obj2)
            {
                obj2.SetActive(true);
                UISprite component = obj2.GetComponent<UISprite>();
                if (null != component)
                {
                    UIAtlas atlas = PanelManager.GetAtlas(data.Imageset);
                    if (null != atlas)
                    {
                        component.atlas = atlas;
                        component.spriteName = data.Image;
                        component.enabled = true;
                    }
                    else
                    {
                        component.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a 0.1 s cooldown timer for each of the three dragon-soul slots whose equipped id is
    /// nonzero. Each callback removes itself once its cooldown ends or its entry has no cooldown.
    /// </summary>
    public void SetDragonCdTime()
    {
        if (TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[0] != 0)
        {
            UtilGlobalTimer._AddTimer(0.1f, new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulOneCountDown), true);
        }
        if (TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[1] != 0)
        {
            UtilGlobalTimer._AddTimer(0.1f, new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulTwoCountDown), true);
        }
        if (TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[2] != 0)
        {
            UtilGlobalTimer._AddTimer(0.1f, new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulThreeCountDown), true);
        }
    }

    /// <summary>
    /// Fills slot 0's cooldown mask with remaining time over the configured ColdTime. Example:
    /// ColdTime 30 and 12 seconds left give 0.4. A missing entry or ColdTime 0 clears the mask and
    /// stops the timer before any division. The timer also stops once less than 0.001 s remains.
    /// </summary>
    private void OnTimerDragonSoulOneCountDown()
    {
        if ((base.gameObject != null) && (null != base.gameObject))
        {
            // The configuration entry is found by base id, while the remaining time comes from the
            // manager by slot index.
            ushort idKey = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId[0];
            DragonSoulEntry entry = RCD.DragonSoulEntry(idKey);
            if ((entry == null) || (entry.ColdTime == 0))
            {
                CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "SoulCd_progress_0.CDMask").fillAmount = 0f;
                UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulOneCountDown));
            }
            else
            {
                float dragonSoulLeftTime = TSingleton<DragonSoulManager>.Me.getDragonSoulLeftTime(0);
                CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "SoulCd_progress_0.CDMask").fillAmount = dragonSoulLeftTime / ((float) entry.ColdTime);
                if (dragonSoulLeftTime < 0.001f)
                {
                    UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulOneCountDown));
                }
            }
        }
    }

    /// <summary>
    /// Same cooldown update as for slot 0, applied to slot 2's mask and timer.
    /// </summary>
    private void OnTimerDragonSoulThreeCountDown()
    {
        if ((base.gameObject != null) && (null != base.gameObject))
        {
            ushort idKey = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId[2];
            DragonSoulEntry entry = RCD.DragonSoulEntry(idKey);
            if ((entry == null) || (entry.ColdTime == 0))
            {
                CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "SoulCd_progress_2.CDMask").fillAmount = 0f;
                UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulThreeCountDown));
            }
            else
            {
                float dragonSoulLeftTime = TSingleton<DragonSoulManager>.Me.getDragonSoulLeftTime(2);
                CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "SoulCd_progress_2.CDMask").fillAmount = dragonSoulLeftTime / ((float) entry.ColdTime);
                if (dragonSoulLeftTime < 0.001f)
                {
                    UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulThreeCountDown));
                }
            }
        }
    }

    /// <summary>
    /// Same cooldown update as for slot 0, applied to slot 1's mask and timer.
    /// </summary>
    private void OnTimerDragonSoulTwoCountDown()
    {
        if ((base.gameObject != null) && (null != base.gameObject))
        {
            ushort idKey = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId[1];
            DragonSoulEntry entry = RCD.DragonSoulEntry(idKey);
            if ((entry == null) || (entry.ColdTime == 0))
            {
                CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "SoulCd_progress_1.CDMask").fillAmount = 0f;
                UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulTwoCountDown));
            }
            else
            {
                float dragonSoulLeftTime = TSingleton<DragonSoulManager>.Me.getDragonSoulLeftTime(1);
                CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "SoulCd_progress_1.CDMask").fillAmount = dragonSoulLeftTime / ((float) entry.ColdTime);
                if (dragonSoulLeftTime < 0.001f)
                {
                    UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerDragonSoulTwoCountDown));
                }
            }
        }
    }

    /// <summary>
    /// Timer callback that writes the remaining countdown as mm:ss. Example: a 125 s countdown 10.4
    /// s after start leaves 114.6, truncated to 114, shown as "01:54". A negative remainder such as
    /// -3.2 truncates to -3; integer division gives 0 minutes and the clamp turns -3 seconds into
    /// 0, so it shows "00:00".
    /// </summary>
    private void OnTimerInstanceCountDown()
    {
        if ((this.IsCountDown && (((base.gameObject != null) && (null != base.gameObject)) && (null != this.CountDownText))) && (null != base.gameObject))
        {
            float elapsed = Time.realtimeSinceStartup - this.StartCountDownTime;
            float remaining = this.CountDownTime - elapsed;
            int minutes = ((int) remaining) / 60;
            int seconds = ((int) remaining) % 60;
            if (minutes < 0)
            {
                minutes = 0;
            }
            if (seconds < 0)
            {
                seconds = 0;
            }
            string str = string.Format("{0:00}:{1:00}", minutes, seconds);
            this.CountDownText.text = str;
        }
    }

    /// <summary>
    /// Shows either the count of the fixed item in the common package or, when none is held, the
    /// stone cost for the next purchase. Exactly one of the two labels is active.
    /// </summary>
    private void SetBuyHpPoint()
    {
        UILabel component = CoreUtility.findGameObjectComponent<UILabel>(this.BuyHpParent, "FreeCost");
        UILabel label2 = CoreUtility.findGameObjectComponent<UILabel>(this.BuyHpParent, "CostStone");
        uint itemCount = TSingleton<ItemManager>.Me.GetItemCount(0x3e9, PackageSubType.PackageSubType_Common);
        component.gameObject.SetActive(0 != itemCount);
        label2.gameObject.SetActive(0 == itemCount);
        component.text = itemCount.ToString();
        // Until the first reply arrives, this reads the field's default-constructed value.
        label2.text = this.m_RetUseStoneBuyHpInfo.next_stone.ToString();
    }

    /// <summary>
    /// Caches child objects and widgets under FightRoot and adds the boss HP and enemy direction
    /// sub-panels at runtime, each pointing back to this panel. Both flags are set before the base
    /// attach runs.
    /// </summary>
    protected override void OnPanelAttach()
    {
        this.IsNeedClearVisiblePanelStack = true;
        this.IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        this.FightRoot = CoreUtility.findGameObject(base.gameObject, "FightRoot");
        this.UiExceptExit = CoreUtility.findGameObject(this.FightRoot, "UiExceptExit");
        this.RightCountDownText = CoreUtility.findGameObjectComponent<UILabel>(this.FightRoot, "RightCountDown");
        this.CenterCountDonwText = CoreUtility.findGameObjectComponent<UILabel>(this.FightRoot, "CenterCountDown");
        this.BackTownObj = CoreUtility.findGameObject(this.FightRoot, "BackToButton");
        this.DragonFightBg = CoreUtility.findGameObjectComponentX<UISprite>(this.FightRoot, "Char_OKBtn_0.DragonBg");
        this.BuyHpParent = CoreUtility.findGameObject(this.FightRoot, "BuyHpParent");
        this.BossHpSlider = CoreUtility.findGameObject(this.FightRoot, "BossHp");
        this.SubPanelBossHp = this.BossHpSlider.AddComponent<FightingSubPanel_BossHP>();
        this.SubPanelBossHp.Parent = this;
        this.EnemyDirect = CoreUtility.findGameObject(this.FightRoot, "EnemyDirect");
        this.SubPanelEnemyDirect = this.EnemyDirect.AddComponent<FightingSubPanel_EnemyDirect>();
        this.SubPanelEnemyDirect.Parent = this;
        this.DragonBigSkill = CoreUtility.findGameObjectComponent<UISprite>(base.gameObject, "DragonBigSkill");
        this.DragonBigSkill.gameObject.SetActive(false);
        this.AutoFightButtonObj = CoreUtility.findGameObject(this.FightRoot, "AutoFightButton");
        // Slot 0 is held to repeat: its press and release start and end tickShortcut0Press.
        UIEventListener.Get(CoreUtility.findGameObject(this.FightRoot, "Char_OKBtn_0")).onPress = (go, pressed) =>
        {
            if (pressed) this.OnCharOKBtn0Press(); else this.OnCharOKBtn0Release();
        };
        // Builds the dragon-soul slot icons once the references above are in place.
        this.UpdateDragonSoulCdIcon();
    }

    /// <summary>
    /// Shows "auto_02" while auto-fight is on and "auto_01" while it is off. It does nothing
    /// without the component or the button.
    /// </summary>
    public void ResetAutoFightButtonState()
    {
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        if ((null != playerComponent) && (null != base.gameObject))
        {
            if (null != this.AutoFightButtonObj)
            {
                UISprite component = this.AutoFightButtonObj.GetComponent<UISprite>();
                if (null != component)
                {
                    component.spriteName = !playerComponent.IsOn ? "auto_01" : "auto_02";
                }
            }
        }
    }

    /// <summary>
    /// Hides the back-to-town button for instances of type 8. Other types leave the button as it
    /// already is; nothing here re-enables it.
    /// </summary>
    private void ShowBackTownButtonByInsType()
    {
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint valueT = playerComponent.GetValueT<uint>("InstanceId", 0);
            InstanceEntry entry = RCD.InstanceEntry((ushort) valueT);
            if (entry != null)
            {
                if (8 == entry.Type)
                {
                    this.EnableBackTownButton(false);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the big-skill icon for the current transform. It looks up the transform's big
    /// skill by id and level. Whether a passive big skill exists decides both the icon's visibility
    /// and the flag given to auto-fight, and the skill's Image becomes the icon sprite. Nothing
    /// changes when there is no transform or no matching skill.
    /// </summary>
    public void SetDragonTranslate(ushort id)
    {
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        DragonSoulData curTransDragonData = TSingleton<DragonSoulManager>.Me.CurTransDragonData;
        if (curTransDragonData != null)
        {
            DragonSkill skill = RCD.DragonSkill(curTransDragonData.big_skill.id, curTransDragonData.big_skill.level);
            if (skill != null)
            {
                bool haveSkillDesc = curTransDragonData.HavePassiveBigSkill;
                if (null != playerComponent)
                {
                    playerComponent.OnPlayerCanUseBigSkill(haveSkillDesc);
                }
                if (base.gameObject != null)
                {
                    this.DragonBigSkill.gameObject.SetActive(haveSkillDesc);
                    this.DragonBigSkill.spriteName = skill.Image;
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the dragon-soul slot group and tells auto-fight that transforming is possible
    /// exactly when the group is shown. The table is laid out again only when shown.
    /// </summary>
    public void ShowOrHideDragonSoulView(bool isView)
    {
        if (base.gameObject != null)
        {
            GameObject obj2 = CoreUtility.findGameObject(base.gameObject, "DragonSoulView");
            obj2.SetActive(isView);
            if (isView)
            {
                CoreUtility.findGameObjectComponent<UITable>(obj2, "LayoutTable").Reposition();
            }
            MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
            if (null != playerComponent)
            {
                playerComponent.OnPlayerCanTrans(isView);
            }
        }
    }

    /// <summary>
    /// Ends a transform: hides the big-skill icon and the cooldown slot whose equipped id matches
    /// trans_id. It lays out the table again if visible and reports CanTrans to auto-fight. An id
    /// of 0 is ignored.
    /// </summary>
    public void CancelDragonChange(uint trans_id)
    {
        if (trans_id != 0)
        {
            if (base.gameObject != null)
            {
                this.DragonBigSkill.gameObject.SetActive(false);
                GameObject obj2 = CoreUtility.findGameObject(this.FightRoot, "DragonSoulView");
                for (int i = 0; i < 3; i++)
                {
                    if (trans_id == TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[i])
                    {
                        CoreUtility.findGameObject(obj2, "SoulCd_progress_" + i.ToString()).SetActive(false);
                        break;
                    }
                }
                // Repositioning only while visible avoids laying out a hidden table.
                if (obj2.activeInHierarchy)
                {
                    CoreUtility.findGameObjectComponent<UITable>(obj2, "LayoutTable").Reposition();
                }
                MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
                if (null != playerComponent)
                {
                    playerComponent.OnPlayerCanTrans(this.CanTrans);
                }
            }
        }
    }

    /// <summary>
    /// Starts or restarts a countdown of the given seconds from now and shows its label.
    /// </summary>
    public void StartCountDown(float time)
    {
        this.StartCountDownTime = Time.realtimeSinceStartup;
        this.CountDownTime = time;
        // The callback is removed before it is added again, so a restart does not leave an earlier
        // registration running alongside the new one.
        UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnTimerInstanceCountDown));
        UtilGlobalTimer._AddTimer(0.2f, new UtilTimer.OnTimerCallback(this.OnTimerInstanceCountDown), false);
        this.EnableCountDown(true);
    }

    /// <summary>
    /// Records the countdown flag and picks the label, but only when the player's InstanceId has an
    /// instance entry. Both labels are hidden first. For LogicType 2 they stay hidden while the
    /// flag is still set. Ancient scenes never show a countdown and clear the flag. PVP 3v3 uses
    /// the center label, and every other scene, or disabling, uses the right one.
    /// </summary>
    public void EnableCountDown(bool enable)
    {
        MainPlayerBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        SceneType valueT = playerComponent.GetValueT<SceneType>("InstanceType", SceneType.SceneType_EMPTY);
        uint id = playerComponent.GetValueT<uint>("InstanceId", 0);
        InstanceEntry entry = RCD.InstanceEntry((ushort) id);
        if (entry != null)
        {
            this.IsCountDown = enable;
            if (base.gameObject != null)
            {
                this.CenterCountDonwText.gameObject.SetActive(false);
                this.RightCountDownText.gameObject.SetActive(false);
                if (2 != entry.LogicType)
                {
                    if (enable)
                    {
                        if (SceneType.SceneType_Ancient == valueT)
                        {
                            if (null != this.CountDownText)
                            {
                                this.CountDownText.gameObject.SetActive(false);
                            }
                            this.IsCountDown = false;
                            return;
                        }
                        if (SceneType.SceneType_PVP_3V3 == valueT)
                        {
                            this.CountDownText = this.CenterCountDonwText;
                        }
                        else
                        {
                            this.CountDownText = this.RightCountDownText;
                        }
                    }
                    else
                    {
                        this.CountDownText = this.RightCountDownText;
                    }
                    this.CountDownText.gameObject.SetActive(enable);
                }
            }
        }
    }

    /// <summary>
    /// Updates the boss HP bar only for the tracked boss logic id, never for id 0. The bar is
    /// hidden when both HP values are 0 or the target is fake. When the bar has just become visible
    /// and slot 0's soul icon is shown, the lock animation is shown only for players below level 4.
    /// </summary>
    public void UpdateBossHp(EntityHeadComponent compHead, uint logic_id)
    {
        if ((((base.gameObject != null) && (null != base.gameObject)) && (null != this.SubPanelBossHp)) && ((logic_id != 0) && (logic_id == this.m_FinishBossLogicId)))
        {
            bool flag = this.SubPanelBossHp.gameObject.activeSelf;
            if ((compHead.m_HPHolder == 0) && (compHead.m_RealHp == 0))
            {
                this.SubPanelBossHp.gameObject.SetActive(false);
            }
            else if (compHead.HasEntityState(EntityStateIndex.ES_FAKE))
            {
                this.SubPanelBossHp.gameObject.SetActive(false);
            }
            else
            {
                this.SubPanelBossHp.UpdateBossHp(compHead);
                // Compares with the visibility saved before the update, so this block runs only on
                // the frame the bar turns on.
                if (!flag && this.SubPanelBossHp.gameObject.activeSelf)
                {
                    uint valueT = 0;
                    MainPlayerBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
                    if (playerComponent != null)
                    {
                        valueT = playerComponent.GetValueT<uint>("Level", 0);
                    }
                    GameObject obj3 = CoreUtility.findGameObject(this.FightRoot, "DragonSoulView");
                    GameObject obj4 = CoreUtility.findGameObject(obj3, "SoulCd_progress_0");
                    if (obj4.activeSelf)
                    {
                        GameObject obj5 = CoreUtility.findGameObject(obj3, "LockAnimation");
                        bool flag2 = valueT < 4;
                        obj5.SetActive(flag2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports the start of an analytics level for instance types 1, 2 and 9. The key is the id
    /// followed directly by the name, e.g. id 12 and name X give "12X".
    /// </summary>
    private void UpdateDCLevels()
    {
        EntityBaseComponent playerComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComponent)
        {
            uint valueT = playerComponent.GetValueT<uint>("InstanceId", 0);
            InstanceEntry entry = RCD.InstanceEntry((ushort) valueT);
            if (entry != null)
            {
                if (((1 == entry.Type) || (2 == entry.Type)) || (9 == entry.Type))
                {
                    DCAgentWrapper.levelsBegin(entry.Id.ToString() + entry.Name);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the three dragon-soul slots from the equipped ids. Slots without data are hidden;
    /// the others get an icon from the table indexed by soul group and player role, with Role_None
    /// when the auto-fight component is missing. It then hides the lock animation, lays out the
    /// table and reports CanTrans to auto-fight.
    /// </summary>
    private void UpdateDragonSoulCdIcon()
    {
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        Role roleNone = Role.Role_None;
        if (null != playerComponent)
        {
            roleNone = playerComponent.GetValueT<Role>("Role", Role.Role_None);
        }
        GameObject obj2 = CoreUtility.findGameObject(this.FightRoot, "DragonSoulView");
        ushort[] equipDragonSoulThisId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId;
        for (int i = 0; i < 3; i++)
        {
            GameObject obj3 = CoreUtility.findGameObject(obj2, "SoulCd_progress_" + i.ToString());
            DragonSoulData dsDataByThisId = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(equipDragonSoulThisId[i]);
            if (dsDataByThisId == null)
            {
                obj3.SetActive(false);
            }
            else
            {
                obj3.SetActive(true);
                CoreUtility.findGameObject(obj3, "Foreground").GetComponent<UISprite>().spriteName = ItemUtil.dragonSoulIcon[(int) dsDataByThisId.Entry.Group][(int) roleNone];
            }
        }
        GameObject obj4 = CoreUtility.findGameObjectX(obj2, "LockAnimation");
        if (null != obj4)
        {
            obj4.SetActive(false);
        }
        CoreUtility.findGameObjectComponent<UITable>(obj2, "LayoutTable").Reposition();
        if (null != playerComponent)
        {
            // Runs after the slot activity changes above, since CanTrans reads that activity.
            playerComponent.OnPlayerCanTrans(this.CanTrans);
        }
    }

    /// <summary>
    /// Casts the current transform's real big skill, only while its icon is visible and its id is
    /// nonzero.
    /// </summary>
    public void MainPlayerUseBigSkill()
    {
        if (base.gameObject != null)
        {
            if (this.DragonBigSkill.gameObject.activeInHierarchy)
            {
                MainPlayerSkillComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
                if (null != playerComponent)
                {
                    DragonSoulData curTransDragonData = TSingleton<DragonSoulManager>.Me.CurTransDragonData;
                    if (curTransDragonData != null)
                    {
                        HashKey realBigSkill = curTransDragonData.RealBigSkill;
                        if (realBigSkill.id != 0)
                        {
                            playerComponent.CastSkill(realBigSkill.id, realBigSkill.id, 0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After a big skill is cast, its icon is hidden and auto-fight is told the big skill is no
    /// longer available.
    /// </summary>
    public void BigSkillCastSuccess()
    {
        MainPlayerAutoFightComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerAutoFightComponent>();
        if (null != playerComponent)
        {
            playerComponent.OnPlayerCanUseBigSkill(false);
        }
        if (base.gameObject != null)
        {
            this.DragonBigSkill.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies a server instance status. Steps 3 to 5 close the panel. Step 2 selects the tracked
    /// boss. Other steps, including 2, set the HP purchase area from the instance's ShowHp and
    /// update the countdown. leave_time is in milliseconds, so 90000 starts a 90-second countdown,
    /// and 0 turns the countdown off.
    /// </summary>
    private void OnSyncInstanceStatus(object arg)
    {
        SyncInstanceStatusClientCmd cmd = (SyncInstanceStatusClientCmd) arg;
        if ((cmd.fb_step >= 3) && (cmd.fb_step <= 5))
        {
            this.ClosePanel();
        }
        else
        {
            if (2 == cmd.fb_step)
            {
                this.CheckInstanceBossCondition((uint) cmd.fb_id);
            }
            if (null != this.BuyHpParent)
            {
                InstanceEntry entry = RCD.InstanceEntry((ushort) cmd.fb_id);
                if (entry != null)
                {
                    this.BuyHpParent.SetActive(0 != entry.ShowHp);
                }
            }
            if (cmd.leave_time == 0)
            {
                this.EnableCountDown(false);
            }
            else
            {
                this.StartCountDown(((float) cmd.leave_time) / 1000f);
            }
        }
    }

    /// <summary>
    /// Selects which boss's HP bar may be shown on the current map. FinishCondition is split on '|'
    /// with one part per map in MapIdList, in the same order. A part such as "2=3001" starts with
    /// 2, so logic id 3001 is tracked. Any other first number leaves it 0. Map types below Fight
    /// track nothing.
    /// </summary>
    public void CheckInstanceBossCondition(uint fb_id)
    {
        if (this.SubPanelBossHp)
        {
            this.SubPanelBossHp.gameObject.SetActive(false);
        }
        this.m_FinishBossLogicId = 0;
        if (RunHandler.CurrentMapFieldType < MapFieldType.Fight)
        {
            return;
        }
        uint currentMapId = RunHandler.CurrentMapId;
        InstanceEntry entry = RCD.InstanceEntry((ushort) fb_id);
        string[] strArray = entry.FinishCondition.Split(new char[] { '|' });
        List<uint> mapIdList = entry.MapIdList;
        for (int i = 0; i < mapIdList.Count; i++)
        {
            if (currentMapId == mapIdList[i])
            {
                uint[] numArray = CoreStringTools.StringToUInts(strArray[i], '=');
                if (numArray.Length > 0)
                {
                    if (2 == numArray[0])
                    {
                        this.m_FinishBossLogicId = numArray[1];
                    }
                }
                else
                {
                    // An empty parse for the current map stops the search with no boss tracked.
                    return;
                }
            }
        }
    }

    public void EnableBackTownButton(bool enable)
    {
        if (null != this.BackTownObj)
        {
            this.BackTownObj.SetActive(enable);
        }
    }

    /// <summary>
    /// Entry point for buying HP from outside this panel, e.g. by auto-fight. It works only while
    /// the purchase area is visible. With OnlyFree it also needs a free use left, e.g. 2 used of 3.
    /// It goes through the same 2-second throttle as a click.
    /// </summary>
    public void ToBuyHpPoint(bool OnlyFree)
    {
        if ((null != this.BuyHpParent) && this.BuyHpParent.activeInHierarchy)
        {
            if (!OnlyFree || (this.m_RetUseStoneBuyHpInfo.used_times < this.m_RetUseStoneBuyHpInfo.free_times))
            {
                this.OnBuyHpPoint();
            }
        }
    }

    /// <summary>
    /// Auto-repeats slot 0 while held: each time more than 0.25 s has passed since the press or the
    /// last repeat, it fires once and restarts that interval. After 20 s from the press, both times
    /// reset to -1, which ends repeating until the next press.
    /// </summary>
    private void tickShortcut0Press()
    {
        if (this.m_LastShortcut0PressTime >= 0f)
        {
            float realtimeSinceStartup = Time.realtimeSinceStartup;
            if ((realtimeSinceStartup - this.m_LastShortcut0PressTime) > 0.25f)
            {
                TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.ShortCutKeyClicked, 0);
                this.m_LastShortcut0PressTime = realtimeSinceStartup;
                if ((realtimeSinceStartup - this.m_StartShortcut0PressTime) > 20f)
                {
                    this.m_LastShortcut0PressTime = -1f;
                    this.m_StartShortcut0PressTime = -1f;
                }
            }
        }
    }

    /// <summary>
    /// Tries a transform using the first slot whose Foreground is visible. Only that slot is tried,
    /// so if it is still cooling down nothing happens, even when a later slot is ready.
    /// </summary>
    public void TryToTrans()
    {
        if (base.gameObject != null)
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject obj2 = CoreUtility.findGameObjectX(base.gameObject, "SoulCd_progress_" + i.ToString() + ".Foreground");
                if ((null != obj2) && obj2.activeInHierarchy)
                {
                    // The Foreground object is passed because OnDragonSoulClicked reads the slot
                    // index from the user data on the object it receives.
                    this.OnDragonSoulClicked(obj2);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Draws the 2-second purchase cooldown. The mask grows from 0 to 1 as time passes, and the
    /// text shows 2.5 minus elapsed, rounded. Example: 0.3 s elapsed shows "2" and 1.8 s shows "1".
    /// After 2 s the mask and text clear.
    /// </summary>
    private void UpdateHpColdDown()
    {
        if (base.gameObject.activeInHierarchy)
        {
            UISprite component = CoreUtility.findGameObjectComponent<UISprite>(this.BuyHpParent, "ColdTime");
            UILabel label = CoreUtility.findGameObjectComponent<UILabel>(this.BuyHpParent, "CDText");
            float num = Time.realtimeSinceStartup - this.m_LastBuyHpPointTime;
            if (num > 2f)
            {
                component.fillAmount = 0f;
                label.text = "";
            }
            else
            {
                component.fillAmount = num * 0.5f;
                label.text = (2.5f - num).ToString("F0");
            }
        }
    }

    /// <summary>
    /// Updates cooldown masks and numbers for shortcut slots 1 to 3; slot 0 is not covered. If
    /// current Rage is below the skill's cost, the mask is full and has no number. Otherwise the
    /// mask follows the cooldown percent and the number is remaining time plus 1, e.g. 2.3 s shows
    /// "3". The number is blank under 0.01 s, and slots without skill data are cleared.
    /// </summary>
    private void UpdateSkillShortCutColdTime()
    {
        if (base.gameObject.activeInHierarchy)
        {
            MainPlayerSkillComponent playerComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
            if (null != playerComponent)
            {
                uint valueT = playerComponent.GetValueT<uint>("Rage", 0);
                // Cooldowns are read with game time here, while the purchase cooldown and
                // shortcut-0 hold use realtime.
                float time = Time.time;
                ushort[] currentSkillShortCutKey = playerComponent.CurrentSkillShortCutKey;
                for (ushort i = 1; i < 4; i = (ushort) (i + 1))
                {
                    ClientSkillData data = playerComponent._GetSkillData(currentSkillShortCutKey[i]);
                    GameObject obj2 = CoreUtility.findGameObject(base.gameObject, "Char_OKBtn_" + i.ToString());
                    UISprite component = CoreUtility.findGameObjectComponent<UISprite>(obj2, "ColdTime");
                    UILabel label = CoreUtility.findGameObjectComponent<UILabel>(obj2, "CDText");
                    if (data != null)
                    {
                        if (valueT < data.SkillEntry.CostRage)
                        {
                            component.fillAmount = 1f;
                            label.text = "";
                        }
                        else
                        {
                            component.fillAmount = data.GetColdTimePercent(time);
                            float coldTimeLeft = data.GetColdTimeLeft(time);
                            if (coldTimeLeft < 0.01f)
                            {
                                label.text = "";
                            }
                            else
                            {
                                label.text = (coldTimeLeft + 1f).ToString("F0");
                            }
                        }
                    }
                    else
                    {
                        component.fillAmount = 0f;
                        label.text = "";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called through the panel manager's update list, which OnEnable and OnDisable maintain.
    /// </summary>
    public override void Update()
    {
        this.UpdateSkillShortCutColdTime();
        this.UpdateHpColdDown();
        this.tickShortcut0Press();
    }

    /// <summary>
    /// True when the slot 0 or slot 1 cooldown object exists and is active. Its result is passed to
    /// auto-fight as the transform availability.
    /// </summary>
    public bool CanTrans
    {
        get
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject obj2 = CoreUtility.findGameObject(base.gameObject, "SoulCd_progress_" + i.ToString());
                if ((null != obj2) && obj2.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Latest HP purchase counts from the server. It starts default-constructed and is overwritten
    /// in place by each reply.
    /// </summary>
    private RetUseStoneBuyHpInfoClientCmd m_RetUseStoneBuyHpInfo = new RetUseStoneBuyHpInfoClientCmd();
}
