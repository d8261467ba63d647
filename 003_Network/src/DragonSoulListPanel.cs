/*
 * Runs the dragon soul panel, which has a list subpanel and a single-soul detail subpanel shown
 * one at a time, plus an optional 3D preview drawn into the BackgroundTexture widget.
 * DragonSoulInfoChanged events refresh whichever subpanel is visible. Equip requests coming from
 * slots pass duplicate, level and group checks before the command is sent, and a confirm dialog
 * appears first when the slot is already filled. ShowCurrDragonSoulPanel can run before the
 * panel's GameObject exists; in that case the soul and show type are stored and WantShowPanel
 * plays them back.
 */
using UnityEngine;
using System.Collections;using System;
using System.Collections.Generic;

public class DragonSoulListPanel : PanelBase
{
    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed instance; slots call
    /// through it.
    /// </summary>
    public static DragonSoulListPanel Me;
    public enum DragonSoulShowType
    {
        DragonSoulShowType_Normal = 0,//正常展示
        /// <summary>
        /// Stone mode also opens the LianHun subpanel when the detail view is shown.
        /// </summary>
        DragonSoulShowType_Stone,//注灵状态
    }

    private GameObject m_ListPanelRoot = null;
    private GameObject m_CurrDragonSoulRoot = null;
    private DragonSoulListSubPanel_ListPanel SubPanelListPanel = null;
    private DragonSoulListSubPanel_CurrDragonSoul SubPanelCurrDragonSoul = null;
    private UIXDragonSoulListDemo m_UIXDragonSoulListDemo = null;

    private DragonSoulData m_CurSoulData = null;
    private DragonSoulShowType m_ShowType = DragonSoulShowType.DragonSoulShowType_Normal;

    public DragonSoulListPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        base.OnPanelAttach();

        UtilGlobalEvent._RegisterEvent(GlobalEvent.DragonSoulInfoChanged, OnDragonSoulInfoChanged);

        m_ListPanelRoot = CoreUtility.findGameObject(gameObject, "ListPanelRoot");
        SubPanelListPanel = CoreUtility.AttachUniqueComponent<DragonSoulListSubPanel_ListPanel>(m_ListPanelRoot);

        m_CurrDragonSoulRoot = CoreUtility.findGameObject(gameObject, "CurrDragonSoulRoot");
        SubPanelCurrDragonSoul = CoreUtility.AttachUniqueComponent<DragonSoulListSubPanel_CurrDragonSoul>(m_CurrDragonSoulRoot);

        NGUIX_PrefabHolder holder = gameObject.GetComponent<NGUIX_PrefabHolder>();
        // The preview is built only when the holder's first prefab exists. Otherwise
        // m_UIXDragonSoulListDemo stays null and every model method below does nothing.
        if (holder && holder.m_Prefabs.Length > 0 && null != holder.m_Prefabs[0])
        {
            m_UIXDragonSoulListDemo = UnityEngine.Object.Instantiate(holder.m_Prefabs[0]).AddComponent<UIXDragonSoulListDemo>();
            // Kept across scene loads; OnEnable and OnDisable switch its active state and attach
            // or detach the texture.
            GameObject.DontDestroyOnLoad(m_UIXDragonSoulListDemo.gameObject);
            UISceneTargetTextureController ctr = m_UIXDragonSoulListDemo.BuildTargetTexture();
            if (ctr)
            {
                ctr.AttachUITexture(CoreUtility.findGameObjectComponent<UITexture>(gameObject, "BackgroundTexture"), true);
            }
        }

        GameObject container = CoreUtility.findGameObject(m_ListPanelRoot, "Container");
        // Puts the drop handler on the list container, so a soul dropped from a slot onto the list
        // is taken off.
        CoreUtility.AttachUniqueComponent<DragonSoulDataGrid>(container);
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();
        // Plays back the soul stored while the panel was not yet loaded; if none was stored, the
        // call returns at once because soul is null.
        ShowCurrDragonSoulPanel(m_CurSoulData, m_ShowType);
    }

    //默认的退出panel关闭的就是整个panel,如果panel上面开着其它panel,优先关闭其它panel.
    public override void ClosePanel()
    {
        // Back navigation closes the detail view first. If it stays visible after CloseSubPanel,
        // stop there. If it closed and the list is hidden, show the list instead of closing the
        // whole panel.
        if (SubPanelCurrDragonSoul.visible)
        {
            SubPanelCurrDragonSoul.CloseSubPanel();
            if (SubPanelCurrDragonSoul.visible)
                return;

            if (!SubPanelListPanel.visible)
            {
                SubPanelListPanel.gameObject.SetActive(true);
                return;
            }
        }

        base.ClosePanel();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if (m_UIXDragonSoulListDemo)
        {
            m_UIXDragonSoulListDemo.gameObject.SetActive(true);
            UISceneTargetTextureController scene = m_UIXDragonSoulListDemo.GetComponent<UISceneTargetTextureController>();
            if(scene)
            {
                scene.AttachUITexture(CoreUtility.findGameObjectComponent<UITexture>(gameObject, "BackgroundTexture"), true);
            }
        }

        // Enabling always returns to the list view with the detail view closed.
        SubPanelListPanel.gameObject.SetActive(true);
        SubPanelCurrDragonSoul.CloseSubPanel();
    }

    public GameObject SoulTemplateBySoul(ushort soulId)
    {
        return SubPanelListPanel.InitTemplateBySoul(soulId);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (m_UIXDragonSoulListDemo)
        {
            m_UIXDragonSoulListDemo.gameObject.SetActive(false);
            UISceneTargetTextureController scene = m_UIXDragonSoulListDemo.GetComponent<UISceneTargetTextureController>();
            if(scene)
            {
                scene.DetachUITexture(CoreUtility.findGameObjectComponent<UITexture>(gameObject, "BackgroundTexture"));
            }
        }
        
        SubPanelListPanel.gameObject.SetActive(false);
        SubPanelCurrDragonSoul.CloseSubPanel();
    }

    public void ShowDragonSoulListModel(bool show)
    {
        if (m_UIXDragonSoulListDemo)
        {
            m_UIXDragonSoulListDemo.ShowDragonSoulListModel(show);
        }
    }

    public void ShowDragonSoulCurrModel(bool show)
    {
        if (m_UIXDragonSoulListDemo)
        {
            m_UIXDragonSoulListDemo.ShowDragonSoulCurrModel(show);
        }
    }

    public void SetListDragonSoulModel(int idx, DragonSoulData soul)
    {
        if (m_UIXDragonSoulListDemo)
        {
            m_UIXDragonSoulListDemo.SetListDragonSoulModel(idx, soul);
        }
    }

    public void SetCurrDragonSoulModel(DragonSoulData soul)
    {
        if (m_UIXDragonSoulListDemo)
        {
            m_UIXDragonSoulListDemo.SetCurrDragonSoulModel(soul);
        }
    }

    public void ShowCurrDragonSoulPanel(DragonSoulData soul, DragonSoulShowType type = DragonSoulShowType.DragonSoulShowType_Normal)
    {
        if(null == soul)
            return;

        // Stored before the load check so a deferred show keeps Stone mode for the playback.
        m_ShowType = type;

        // The panel is not loaded yet, so the soul is kept for WantShowPanel to show once the base
        // ShowPanel brings it up.
        if (null == gameObject)
        {
            m_CurSoulData = soul;
            base.ShowPanel();
            return;
        }
        ShowPanel();

        SubPanelListPanel.gameObject.SetActive(false);
        SubPanelCurrDragonSoul.ShowSubPanel(soul);
        SetCurrDragonSoulModel(soul);
        if (DragonSoulShowType.DragonSoulShowType_Stone == type) SubPanelCurrDragonSoul.ShowLianHunSubPanel();
        // Reset after use so a later playback without a new request shows Normal.
        m_ShowType = DragonSoulShowType.DragonSoulShowType_Normal;
    }

    private void OnDragonSoulInfoChanged(object arg)
    {
        // Any other argument type is ignored.
        var ea = arg as EventArgument<DragonSoulInfoType, List<ushort>>;
        if (ea == null)
            return;

        // Skipped while the panel is not loaded or hidden; WantShowPanel and OnEnable rebuild the
        // view when it appears.
        if (null == gameObject || !visible)
            return;

        //刷新列表面板
        if (SubPanelListPanel.visible)
        {
            SubPanelListPanel.FillDragonSoulList();
            SubPanelListPanel.FillEquipedDragonSoul();
        }

        if (SubPanelCurrDragonSoul.visible)
        {
            SubPanelCurrDragonSoul.UpdateCurrDragonSoul();
        }

        //刷新洗炼界面
        if (OperateDragonSkillPanel.Me != null)
            OperateDragonSkillPanel.Me.UpdateCurrDragonSoul();
    }

    /// <summary>
    /// Sends the slot index and soul id without checks of its own, then plays the sound in entry 6,
    /// or an empty name if that entry is missing.
    /// </summary>
    public static void sendEuqipDargonSoulCmdToSever(byte idx, ushort soulId)
    {
        EquipDragonSoulInfoClientCmd cmd = default(EquipDragonSoulInfoClientCmd);
        cmd.index = idx;
        cmd.id = soulId;
        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.EQUIP_DRAGON_SOUL_CLIENTCMD_S, cmd);

        SoundClipEntry soundEntry = RCD.SoundClipEntry(6);
        string name = soundEntry != null ? soundEntry.Name : "";
        SoundUtil.PlaySound(name);
    }

    public void EquipDragonSoul(byte idx, ushort soulId)
    {
        // Only slot indices 0 to 2 are accepted; anything higher is dropped without a message.
        if (idx >= 3)
            return;

        DragonSoulData soulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(soulId);
        if (null == soulData)
            return;

        // The checks run in this order: already equipped, player level, group. Each failure shows
        // a broadcast message and stops.
        if (TSingleton<DragonSoulManager>.Me.IsDragonSoulEquiped(soulId))
        {
            if (BroadcastPanel.Me != null)
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("CharacterPanel_AlreadyEquipDsTipDes"));
            return;
        }

        EntityBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        uint playerLvl = 0;
        // With no player component the level stays 0, so any slot that needs a level above 0 is
        // refused.
        if (playerComp) playerLvl = playerComp.GetValueT<uint>("Level", 0u);
        uint needLvl = DragonSoulManager.SoulOpenLevel(idx);
        if (playerLvl < needLvl)
        {
            if (BroadcastPanel.Me != null)
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("CharacterPanel_LevelLimit"));
            return;
        }

        if (!TSingleton<DragonSoulManager>.Me.CheckGroupValid(idx, soulId))
        {
            if (BroadcastPanel.Me != null)
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("CharacterPanel_GroupLimit"));
            return;
        }

        // If the slot already holds a soul, the command is sent only from the dialog's confirm
        // callback, which captures idx and soulId.
        if (TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[idx] != 0)
        {

            NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"),
            Localization.Get("CharacterPanel_ChangeSure"),
            delegate()
            {
                sendEuqipDargonSoulCmdToSever(idx, soulId);
            }, null);
            return;
        }

        sendEuqipDargonSoulCmdToSever(idx, soulId);
    }
}
