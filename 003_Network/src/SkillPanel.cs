/*
 * Drives the skill screen: it lists the profession's learnable skills as grids, shows current and
 * next-level details for the selected skill, assigns skills to shortcut slots, sends upgrade and
 * reset requests, and keeps a HUD badge showing whether an upgrade is affordable. Attach builds
 * the grid factory, subscribes SetSkillIdList to the upgrade and learn events, and subscribes icon
 * refresh to shortcut changes. Enabling rebuilds the list, selects the first skill and requests
 * the reset cost, whose reply is kept for the reset dialog. m_SelectedSkillId is the shared
 * selection read by the info, equip and upgrade handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillPanel : PanelBase
{
    public static SkillPanel Me;

    GameObject m_Role_Skill;                            
    GameObject m_Role_EquipSkill;                       
    GameObject m_Role_ResetSkill;                       

    CreateSkillBag createSkillBag;
    /// <summary>
    /// Id of the skill whose details are shown; 0 means none, and the equip and upgrade handlers do
    /// nothing while it is 0.
    /// </summary>
    private ushort m_SelectedSkillId;

    SkillDemoShow m_SkillDemoShow;                      

    /// <summary>
    /// Each entry pairs a skill id and its displayed level (current level if learned, otherwise 1)
    /// with the player level the profession table requires for it. Entries keep table order, which
    /// the one-key equip relies on.
    /// </summary>
    List<KeyValuePair<HashKey, uint>> SkillList = new List<KeyValuePair<HashKey, uint>>();

    /// <summary>
    /// Holds the latest reset cost reply; until one arrives it is a freshly built object, so
    /// item_num has its default value.
    /// </summary>
    RetResetSkillLevelCost m_SkillRestInfo = new RetResetSkillLevelCost();               

    public SkillPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;

        base.OnPanelAttach();

        m_Role_Skill = CoreUtility.findGameObject(gameObject, "Role_Skill");
        m_Role_EquipSkill = CoreUtility.findGameObject(gameObject, "Role_EquipSkill");
        m_Role_ResetSkill = CoreUtility.findGameObject(gameObject, "Role_ResetSkill");

        // 创建SkillGrid
        createSkillBag = CoreUtility.findGameObject(m_Role_Skill, "Creategrid").AddComponent<CreateSkillBag>();
        createSkillBag.template = CoreUtility.findGameObject(m_Role_Skill, "SkillGrid");
        // The template is hidden so that only the copies made by CreateSkillBag show in the list.
        createSkillBag.template.SetActive(false);

        m_SkillDemoShow = CoreUtility.AttachUniqueComponent<SkillDemoShow>(CoreUtility.findGameObjectX(m_Role_EquipSkill, "SkillInfos.Texture"));

        // 技能学习成功的消息
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnUpgradeSkill, SetSkillIdList);

        // 技能重置成功的消息
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnLearnNewSkill, SetSkillIdList);

        // 技能快捷键设置改变的消息
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.OnMainPlayerShotcutChanged, OnMainPlayerShotcutChanged);
    }

    /// <summary>
    /// Sets the HUD skill badge, but only while the current map field is Rest; elsewhere it returns
    /// without touching the badge. It takes the largest skill point cost among the next levels of
    /// shortcut skills that the player level allows, and lights the badge when the points cover
    /// that cost and are nonzero. Example: 5 points and costs 3 and 4 give a max of 4 ≤ 5, so the
    /// badge is on; with no upgradable skill the max stays 0 and any nonzero points turn it on.
    /// </summary>
    public void UpdateSkillFlagState()
    {
        bool IsFlagEnable = false;
        uint nLevel = 0;
        uint nSkillPoint = 0;

        if (MapFieldType.Rest != RunHandler.CurrentMapFieldType)
        {
            return;
        }
        uint nIsNeedSkillPoint = 0;

        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (null != skillComponent)
        {
            nSkillPoint = (uint)skillComponent.GetValueT<uint>("SkillPoint", 0);
            nLevel = (uint)skillComponent.GetValueT<uint>("Level", 0);
            ushort[] skillShortCutArray = skillComponent.CurrentSkillShortCutKey;
            // Slot 0 is skipped; only slots from 1 upward are checked.
            for (int i = 1, iMax = skillShortCutArray.Length; i < iMax; i++)
            {
                ClientSkillData skillData = skillComponent._GetSkillData(skillShortCutArray[i]);
                if (skillData != null)
                {
                    SkillEntry nextEntry = RCD.SkillEntry(skillData.SkillId, (ushort)(skillData.SkillLevel + 1));
                    if (null != nextEntry && nextEntry.NeedLevel <= nLevel)
                    {
                        if (nIsNeedSkillPoint < nextEntry.NeedSkillPoint)
                        {
                            nIsNeedSkillPoint = nextEntry.NeedSkillPoint;
                        }
                    }
                }
            }
        }

        // Zero points never light the badge, even when the largest cost found is also zero.
        if (nIsNeedSkillPoint <= nSkillPoint && 0 != nSkillPoint)
        {
            IsFlagEnable = true;
        }

        // The badge is set to the same value whether or not the panel object exists.
        if (null == gameObject)
        {
            HUDPanel.Me.EnableFunctionIconFlag("SkillPanel", IsFlagEnable);
            IsFlagEnable = false;
            return;
        }
        HUDPanel.Me.EnableFunctionIconFlag("SkillPanel", IsFlagEnable);
    }

    /// <summary>
    /// Reports 0 when the panel has no object, so callers see no selection while it is not built.
    /// </summary>
    public ushort SelectedSkillId
    {
        get
        {
            if (null == gameObject)
            {
                return 0;
            }
            return m_SelectedSkillId;
        }
    }

    // 点击技能格子弹出技能详细信息
    void OnSkillGridClickCallback(SkillGrid grid)
    {
        // Selecting the grid's skill updates the detail page and the highlight before the demo
        // plays.
        ResetSkillInfoUiData(grid.SkillId);

        ShowSkillDemo();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // 刷新技能面板
        CoreUtility.findGameObject(m_Role_EquipSkill, "Char_OKBtn").SetActive(false);
        CoreUtility.findGameObject(m_Role_EquipSkill, "SkillInfoPage").SetActive(true);

        m_Role_ResetSkill.SetActive(false);

        // The list is rebuilt first so that its first entry can be selected.
        SetSkillList();
        if (SkillList.Count > 0)
        {
            ResetSkillInfoUiData(SkillList[0].Key.id);
        }

        UpDateSkillPoint();
        // Asks the server for the reset cost; the reply arrives in OnRetResetSkillLevelCost.
        Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.GET_RESET_SKILL_LEVEL_COST_CLIENTCMD_C, null);
    }

    /// <summary>
    /// Event handler form of SetSkillList; the event argument is ignored.
    /// </summary>
    public void SetSkillIdList(object arg)
    {
        SetSkillList();
    }

    /// <summary>
    /// Rebuilds SkillList and the grids from the profession's default skill table. A skill is shown
    /// only if its level-1 entry exists, it has no pre-touch parent, it is not the common skill and
    /// its release type is not pre-touch. Learned skills show their current level; unlearned ones
    /// show level 1, and if the player level already reaches the table's need level, a level-1
    /// study request is sent.
    /// </summary>
    void SetSkillList()
    {
        // Returns when attach has not yet created the grid factory.
        if (null == createSkillBag)
        {
            return;
        }

        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();

        // The role falls back to warrior when the component holds no value for it.
        ProfessionDefaultSkill defaultSkillIds = RCD.ProfessionDefaultSkill((int)skillComponent.GetValueT<Role>("Role", Role.Role_Warrior));
        uint level = skillComponent.GetValueT<uint>("Level", 0);
        if (defaultSkillIds == null)
        {
            return;
        }

        SkillList.Clear();

        uint[] allSkillIds = defaultSkillIds.AllSkillIds;
        uint[] allSkillNeedLevels = defaultSkillIds.AllSkillNeedLevels;
        // allSkillNeedLevels is read with the same index as allSkillIds, so both arrays are taken
        // to be in matching order.
        for (int i = 0; i < allSkillIds.Length; i++)
        {
            ushort nSkillId = (ushort)allSkillIds[i];
            SkillEntry s_Entry = RCD.SkillEntry(nSkillId, 1);
            if(  s_Entry != null && s_Entry.PreTouchSkill == 0 && nSkillId != defaultSkillIds.CommonSkillId && s_Entry.ReleaseType != (int)SkillReleaseType.Skill_PreTouch)
            {
                ClientSkillData skilldata = skillComponent._GetSkillData(nSkillId);
                if (skilldata != null)
                {
                    SkillList.Add(new KeyValuePair<HashKey, uint>(new HashKey(nSkillId, skilldata.SkillLevel), allSkillNeedLevels[i]));
                }
                else
                {
                    SkillList.Add(new KeyValuePair<HashKey, uint>(new HashKey(nSkillId, 1), allSkillNeedLevels[i]));

                    // The study request is sent again on each rebuild while the skill stays
                    // unlearned and the level requirement is met.
                    if (level >= allSkillNeedLevels[i])
                    {
                        StudyNormalSkillClientCmd cmd = new StudyNormalSkillClientCmd();
                        cmd.skill_id = nSkillId;
                        cmd.level = 1;
                        Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.STUDY_NORMAL_SKILL_CLIENTCMD_C, cmd);
                    }
                }
            }
        }

        // Old grids are removed before new ones are made, so a rebuild does not duplicate rows.
        createSkillBag.DeleteGrids();
        
        if ( SkillList == null || SkillList.Count <= 0 )
            return;

        foreach (KeyValuePair<HashKey, uint> skill in SkillList)
        {
            SkillEntry entry = RCD.SkillEntry(skill.Key.id, skill.Key.level);
            // 构造这个技能需要等级
            if (entry != null)
            {
                RCD.SkillIconSouce(skill.Key.id);
                SkillGrid grid = createSkillBag.CreateSkillGrids(skill.Key, skill.Value);
                if (grid)
                {
                    grid.onClickCallback = OnSkillGridClickCallback;
                }
                // Every new grid starts unselected; the selection is restored at the end.
                createSkillBag.SetSelectState(skill.Key.id, false);
            }
        }

        // Shortcut markers are refreshed only after all grids exist.
        createSkillBag.RefreshGridShortcutState();

        createSkillBag.GetComponent<UITable>().Reposition();
        CoreUtility.findGameObject(gameObject, "Role_SkillList").GetComponent<UIScrollView>().ResetPosition();

        // Reselecting the stored id redraws its details, which may show a new level after an
        // upgrade event.
        if (m_SelectedSkillId != 0)
        {
            ResetSkillInfoUiData(m_SelectedSkillId);
        }
    }

    /// <summary>
    /// Redraws the shortcut slot icons for keys 1 up to Skill_MAX minus 2 from the player's
    /// shortcut key array. An empty slot, or a skill the component cannot find, gets an empty
    /// sprite.
    /// </summary>
    void SetSkillShortCutIcon()
    {
        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();

        for (ushort key = 1; key < (int)SkillsKey.Skill_MAX-1; key++ )
        {
            if (skillComponent.m_SkillShortcutKey[key] != 0)
            {
                ClientSkillData skill = skillComponent._GetSkillData(skillComponent.m_SkillShortcutKey[key]);
                if (skill == null)
                {
                    SetSkillImage(null, key);
                }
                else
                {
                    IconSource data = skill.IconData;
                    SetSkillImage(data, key);
                }
            }
            else
            {
                SetSkillImage(null, key);
            }
        }

        // 更新快捷键状态
        if (createSkillBag)
        {
            createSkillBag.RefreshGridShortcutState();
        }
    }

    /// <summary>
    /// Finds the slot button named Char_OKBtn_ followed by the key, then shows its lock sprite when
    /// IsLockShortCut says the slot is locked.
    /// </summary>
    void SetSkillImage(IconSource data, ushort key)
    {
        GameObject go = CoreUtility.findGameObject(gameObject, "Char_OKBtn_" + key.ToString());
        if (data != null)
        {
            UIControlUtil.SetSprite(go, "Icon", data.Imageset, data.Image);
        }
        else
        {
            UIControlUtil.SetSprite(go, "Icon", "", "");
        }

        GameObject go2 = CoreUtility.findGameObject(go, "LockSprt_" + key.ToString());
        go2.SetActive(IsLockShortCut(key));
    }

    /// <summary>
    /// Slots 1, 2 and 3 are locked while the player level is below 1, 2 and 3 respectively. Any
    /// other slot counts as unlocked, as does any slot when there is no player or base component.
    /// Example: at level 2 only slot 3 is locked.
    /// </summary>
    static bool IsLockShortCut(int nShortCutIndex)
    {
        int shortcutindex = nShortCutIndex;
        if (EntityManager.Me.GetPlayer() == null)
        {
            return false;
        }

        EntityBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == baseComponent)
        {
            return false;
        }

        uint level = baseComponent.GetValueT<uint>("Level", 0);
        switch (shortcutindex)
        {
            case 1:
                return level < 1;
            case 2:
                return level < 2;
            case 3:
                return level < 3;
            default:
                return false;
        }
    }

    // 点击装备技能
    void OnShortCutClicked(GameObject obj)
    {
        // The slot index comes from the last character of the clicked button's name, so
        // Char_OKBtn_2 gives 2; if parsing fails, btn is 0.
        string str = obj.name;
        byte btn = 0;
        byte.TryParse(str.Trim().Substring(str.Length - 1), out btn);
        putIntoSkillShortCut(m_SelectedSkillId, btn);

        // 每改变一次装备状态都发送一次短键设置命令
        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        // This send also happens when the slot was locked or out of range and nothing changed.
        skillComponent.SendShortcutToServer();
    }

    /// <summary>
    /// Places the first three list entries, or fewer if the list is shorter, into slots 1 to 3 in
    /// list order; putIntoSkillShortCut skips any locked slot.
    /// </summary>
    void OnOneKeyEquipAllSkill_Event()
    {
        int num = SkillList.Count >= 3 ? 3 : SkillList.Count;

        for (int i = 0; i < num; i++)
        {
            ushort SkillId = SkillList[i].Key.id;
            putIntoSkillShortCut(SkillId, i + 1);
        }
    }

    /// <summary>
    /// Shows the skill points from the base component, or 0 when it is absent, then refreshes the
    /// HUD badge.
    /// </summary>
    public void UpDateSkillPoint()
    {
        if (null == gameObject)
        {
            return;
        }
        UInt32 nSkillPoint = 0;
        MainPlayerBaseComponent baseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (baseComponent)
        {
            nSkillPoint = baseComponent.GetValueT<UInt32>("SkillPoint", 0);
        }
        UILabel label = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "SkillInfoPage.SkillInfos.TotalSkillPoint");
        label.text = nSkillPoint.ToString();
        UpdateSkillFlagState();
    }

    /// <summary>
    /// Moves the highlight from the old id to skillid, stores it and fills the info page. Without
    /// skill data the comparison block is hidden. Otherwise the next level is looked up as level
    /// plus one, and a missing entry counts as max level: the upgrade button and next block are
    /// hidden and the full-level background is shown. Example: a skill at level 4 with no level-5
    /// entry counts as max level.
    /// </summary>
    void ResetSkillInfoUiData(ushort skillid)
    {
        CoreUtility.findGameObject(m_Role_EquipSkill, "Char_OKBtn").SetActive(false);
        CoreUtility.findGameObject(m_Role_EquipSkill, "SkillInfoPage").SetActive(true);

        GameObject infos = CoreUtility.findGameObject(m_Role_EquipSkill, "SkillInfos");
        GameObject nextgo = CoreUtility.findGameObject(infos, "Next");
        GameObject levelfull = CoreUtility.findGameObject(infos, "LevelFullBg");

        if (skillid == 0)
        {
            infos.SetActive(false);
        }

        if (null != createSkillBag)
        {
            // Deselecting must use the old id before m_SelectedSkillId is overwritten.
            createSkillBag.SetSelectState(m_SelectedSkillId, false);
            createSkillBag.SetSelectState(skillid, true);
        }

        m_SelectedSkillId = skillid;

        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (null == skillComponent)
        {
            return;
        }

        ClientSkillData skillData = skillComponent._GetSkillData(m_SelectedSkillId);

        infos.SetActive(true);

        if (skillData == null)
        {
            CoreUtility.findGameObject(infos, "SkillCompare").SetActive(false);
            return;
        }
        else
        {
            CoreUtility.findGameObject(infos, "SkillCompare").SetActive(true);
        }

        UIControlUtil.SetLabelText(infos, "Saying", skillData.SkillEntry.Saying);

        // 当前技能信息
        SkillEntry curEntry = skillData.SkillEntry;
        SkillEntry nextEntry = RCD.SkillEntry(curEntry.id, (ushort)(curEntry.Level + 1));
        bool bMaxLevel = nextEntry == null;

        GameObject current = CoreUtility.findGameObject(infos, "Current");
        UIControlUtil.SetLabelText(current, "CurLevel", curEntry.Level.ToString());
        UIControlUtil.SetLabelText(current, "CurDamage", curEntry.Saying);

        nextgo.SetActive(!bMaxLevel);
        levelfull.SetActive(bMaxLevel);
        UISprite btn = CoreUtility.findGameObjectComponent<UISprite>(infos, "UpButton");

        // At max level the cost text is cleared and the method returns before filling the
        // next-level fields.
        if (bMaxLevel)
        {
            if (null != btn)
            {
                btn.gameObject.SetActive(false);
                GameObject currentCost = CoreUtility.findGameObject(nextgo, "LevelUpCost");
                UIControlUtil.SetLabelText(currentCost, "CostText", "");
            }
            return;
        }

        btn.gameObject.SetActive(true);
        // 下一等级技能信息
        UIControlUtil.SetLabelText(nextgo, "NextLevel", nextEntry.Level.ToString());
        UIControlUtil.SetLabelText(nextgo, "NextDamage", nextEntry.Saying);

        GameObject objSkillPointbg = CoreUtility.findGameObject(nextgo, "SkillPointbg");
        // The cost shown is the next level's skill point need, the same value OnUpSkillButtonClick
        // checks.
        UIControlUtil.SetLabelText(objSkillPointbg, "CostText", nextEntry.NeedSkillPoint.ToString());
    }

    /// <summary>
    /// Stores the cost even when the panel has no object, so the dialog can show it later, and
    /// closes any open reset dialog.
    /// </summary>
    public void OnRetResetSkillLevelCost(RetResetSkillLevelCost cmd)
    {
        m_SkillRestInfo = cmd;
        if (null == gameObject)
        {
            return;
        }
        if(null != m_Role_ResetSkill)
        {
            m_Role_ResetSkill.SetActive(false);
        }
    }

    void ResetSkillBgBySex()
    {
    }

    /// <summary>
    /// Switches the equip page from skill info to the shortcut slot view and redraws the slot
    /// icons; it requires a selected skill.
    /// </summary>
    void OnEquipSkillButtonClick()
    {
        if (m_SelectedSkillId == 0)
        {
            return;
        }

        CoreUtility.findGameObject(m_Role_EquipSkill, "Char_OKBtn").SetActive(true);
        CoreUtility.findGameObject(m_Role_EquipSkill, "SkillInfoPage").SetActive(false);

        SetSkillShortCutIcon();
    }

    /// <summary>
    /// Puts a skill into a slot after checking the index against the shortcut array and the slot
    /// lock. If the skill already sits in another slot, that slot is cleared first so the skill
    /// occupies a single slot. The change is then sent to the server and the info page is redrawn.
    /// Example: moving a skill from slot 1 to slot 3 leaves slot 1 empty.
    /// </summary>
    void putIntoSkillShortCut(ushort nSkillId, int index)
    {
        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (index < 0 || index >= skillComponent.m_SkillShortcutKey.Length)
        {
            return;
        }

        // 如果锁定了快捷键则不能装备技能
        bool IsLock = IsLockShortCut(index);
        if (IsLock)
        {
            return;
        }

        // IndexOf returns -1 when the skill is in no slot.
        int OldIndex = Array.IndexOf(skillComponent.m_SkillShortcutKey, nSkillId);
        if (OldIndex != -1)
        {
            skillComponent.ChangeShortcutSkill((ushort)OldIndex, 0);
        }
        skillComponent.ChangeShortcutSkill((ushort)index, nSkillId);

        skillComponent.SendShortcutToServer();
        ResetSkillInfoUiData(m_SelectedSkillId);
    }

    /// <summary>
    /// Cancels any pending timer that would call this method, then plays the demo if the component
    /// exists.
    /// </summary>
    void ShowSkillDemo()
    {
        UtilGlobalTimer._RemoveTimer(ShowSkillDemo);

        if (m_SkillDemoShow)
        {
            m_SkillDemoShow.OnDemoPlayButtonClicked();
        }
    }

    /// <summary>
    /// Sends a study request for the next level only when the selected skill is learned, a next
    /// level exists, the player level meets its need and the skill points cover its cost. Too few
    /// points opens the quick-get panel for skill points; every other failure returns silently. The
    /// sound plays right after the request is sent, without waiting for a reply.
    /// </summary>
    void OnUpSkillButtonClick(GameObject go)
    {
        if (m_SelectedSkillId == 0)
        {
            return;
        }

        MainPlayerSkillComponent skillComponent = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        if (null == skillComponent)
        {
            return;
        }

        ClientSkillData skillData = skillComponent._GetSkillData(m_SelectedSkillId);
        if (skillData == null)
        {
            return;
        }

        SkillEntry nextEntry = RCD.SkillEntry(skillData.SkillId, (ushort)(skillData.SkillLevel + 1));
        if (nextEntry == null)
        {
            return;
        }

        if (nextEntry.NeedLevel > skillComponent.GetValueT<uint>("Level", 0))
        {
            return;
        }

        if (nextEntry.NeedSkillPoint > skillComponent.GetValueT<uint>("SkillPoint", 0))
        {
            ItemFastGotPanel.Me.Show(ItemFastGotType.SkillPoint);
            return;
        }

        StudyNormalSkillClientCmd cmd;
        cmd = new StudyNormalSkillClientCmd();
        cmd.skill_id = m_SelectedSkillId;
        cmd.level = nextEntry.Level;
        Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.STUDY_NORMAL_SKILL_CLIENTCMD_C, cmd);

        // A missing sound entry gives an empty sound name.
        SoundClipEntry sound = RCD.SoundClipEntry(17);
        string SoundName = sound != null ? sound.Name : "";
        SoundUtil.PlaySound(SoundName);
    }

    /// <summary>
    /// A shortcut change updates both the slot icons and the badge, because the badge costs come
    /// from the shortcut skills.
    /// </summary>
    void OnMainPlayerShotcutChanged(object arg)
    {
        SetSkillShortCutIcon();
        UpdateSkillFlagState();
    }

    /// <summary>
    /// Opens the reset dialog and fills its counts from the stored reset cost.
    /// </summary>
    void OnResetSkillButtonClick()
    {
        m_Role_ResetSkill.SetActive(true);
        ResetSkillResetNum();
    }

    void OnCloseResetSkillPanel()
    {
        m_Role_ResetSkill.SetActive(false);
    }

    /// <summary>
    /// Shows the needed and owned reset item counts through Guild_NumPercent, needed first, with a
    /// different color prefix when owned is below needed. The cost text comes from Skill_ResetCost.
    /// </summary>
    void ResetSkillResetNum()
    {
        uint nHasItemNum = TSingleton<ItemManager>.Me.GetItemCount((uint)ESpecialItem.EI_SkillResetItem, PackageSubType.PackageSubType_Common);
        uint NeedItemNum = m_SkillRestInfo.item_num;

        string strTemp = Localization.Get("Guild_NumPercent");
        strTemp = string.Format(strTemp, NeedItemNum, nHasItemNum);



        if (NeedItemNum > nHasItemNum)
        {
            UIControlUtil.SetLabelText(m_Role_ResetSkill, "UseNum", "[C32900]" + strTemp);
        }
        else
        {
            UIControlUtil.SetLabelText(m_Role_ResetSkill, "UseNum", "[FFFFFF]" + strTemp);
        }

        strTemp = Localization.Get("Skill_ResetCost");
        strTemp = string.Format(strTemp, NeedItemNum);
        UIControlUtil.SetLabelText(m_Role_ResetSkill, "NumText", strTemp);
    }

    /// <summary>
    /// Checks the owned reset items against the stored cost; a shortfall opens the quick-get panel
    /// for reset items instead of sending. The request carries no payload.
    /// </summary>
    void ResetSkillSureClick()
    {
        uint nHasItemNum = TSingleton<ItemManager>.Me.GetItemCount((uint)ESpecialItem.EI_SkillResetItem, PackageSubType.PackageSubType_Common);
        uint nNeedItemNum = m_SkillRestInfo.item_num;
        if (nHasItemNum < nNeedItemNum)
        {
            if (null != ItemFastGotPanel.Me)
            {
                ItemFastGotPanel.Me.Show(ItemFastGotType.SkillReset);
            }
            return;
        }

        Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD, skill_command.RESET_SKILL_LEVEL_CLIENTCMD_C, null);
    }
}
