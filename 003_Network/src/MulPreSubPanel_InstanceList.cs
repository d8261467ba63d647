/*
 * Lists team instances as a scrollable row of grids that are built once, in Awake, from the RCD
 * tables: name, preview texture, suggested power, exp reward, up to five reward items and the
 * unlock-requirement text. Reward items are registered as temporary items and removed when the
 * panel is destroyed. On enable it centers the first grid and asks the server for remaining
 * counts; OnRetTeamInstanceLeftCountClientCmd then reads
 * MulPlayerPreparePanel.Me.TeamInstanceLeftCount to hide invalid grids, set lock and awarded masks
 * from bit flags, and update the reset counter and button. Centering decides which grid shows its
 * create-team and auto-match buttons, and the click handlers create a room, open the queue panel
 * or request a reset.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;

/// <summary>
/// Sub-panel listing team instances; grid order follows the order of RCD.m_TeamInstance.Values.
/// </summary>
public class MulPreSubPanel_InstanceList : SubPanelBase
{
    public GameObject templateMulInstanceGrid;
    public UITable InstanceListTable;
    private UICenterOnChild CenterOnChild;
    private ushort m_InstanceId;

    public override void Awake()
    {
        base.Awake();

        templateMulInstanceGrid = CoreUtility.findGameObject(gameObject, "MulInstanceGrid");
        templateMulInstanceGrid.SetActive(false);

        InstanceListTable = CoreUtility.findGameObjectComponent<UITable>(gameObject, "InstanceListTable");
        CenterOnChild = InstanceListTable.GetComponent<UICenterOnChild>();
        // The center callback keeps the per-grid buttons and the side arrows in step with the
        // centered grid.
        CenterOnChild.onCenter += new UICenterOnChild.OnCenterCallback(OnCenter_MulInstanceGrid);

        InitMulInstaceList();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the temporary reward items registered by SetInstanceInfo. The grids keep them
        // while the panel is hidden, as they are built only once in Awake.
        RemoveTempWatchItem();
    }

    private void InitMulInstaceList()
    {
        int insCnt = 0;
        // Entries whose instance config is missing get no grid, and insCnt counts only built
        // grids, so names stay consecutive.
        foreach (TeamInstance item in RCD.m_TeamInstance.Values)
        {
            InstanceEntry insEntry = RCD.InstanceEntry((ushort)(item.id));
            if (insEntry == null)
                continue;

            GameObject goIns = NGUITools.AddChild(InstanceListTable.gameObject, templateMulInstanceGrid);
            goIns.name = "MulInstance_" + (insCnt++).ToString();

            // Stores the team instance id on the grid; the refresh and click handlers read it back
            // to look up config.
            CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(goIns).IntValue = item.id;

            // The previous instance's entry may be null, in which case the lock text is empty.
            SetInstanceInfo(goIns, insEntry, RCD.InstanceEntry((ushort)item.pre));

            m_MulInstanceList.Add(goIns);
        }

        InstanceListTable.Reposition();
        RecenterFirst();
    }

    public void RecenterFirst()
    {
        // Does nothing while the list is empty.
        if (m_MulInstanceList.Count > 0)
            CenterOnChild.CenterOnWithOutSpring(m_MulInstanceList[0].transform);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        RecenterFirst();

        // The reply is read by OnRetTeamInstanceLeftCountClientCmd from
        // MulPlayerPreparePanel.Me.TeamInstanceLeftCount.
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.GET_TEAM_INSTANCE_LEFT_COUNT_CLIENT_C, null);
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    private void RemoveTempWatchItem()
    {
        // Each id here was added by SetInstanceInfo; the list is cleared so no id is removed
        // twice.
        for (int i = 0, icount = m_TempWatchItems.Count; i < icount; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempWatchItems[i]);
        }
        m_TempWatchItems.Clear();
    }

    public void OnRetTeamInstanceLeftCountClientCmd()
    {
        RetTeamInstanceLeftCountClientCmd cmd = MulPlayerPreparePanel.Me.TeamInstanceLeftCount;

        // Remaining resets shown as "left/total" in red when none are left, otherwise in green.
        // Example: total 3 and used 1 gives "2/3" in green; used 3 gives "0/3" in red, and the
        // reset button is greyed with its collider off.
        uint allLeftCount = cmd.total_reset_times - cmd.cur_reset_times;
        string resetAllColor = allLeftCount == 0 ? "[C32900]" : "[10DA00]";
        string resetAllCount = resetAllColor + allLeftCount.ToString() + "/" + (cmd.total_reset_times).ToString();

        foreach (GameObject one in m_MulInstanceList)
        {
            NGUIX_UIUserData ud = one.GetComponent<NGUIX_UIUserData>();
            // Grids without an id, or whose id has no TeamInstance config, are hidden.
            if (null == ud || 0 == ud.IntValue)
            {
                one.SetActive(false);
                continue;
            }

            TeamInstance teamIns = RCD.SelectDic<int, TeamInstance>(ud.IntValue);
            if (teamIns == null)
            {
                one.SetActive(false);
                continue;
            }

            one.SetActive(true);

            // 是否解锁
            bool isUnlock = MathTools.has_bit(cmd.can_into_flag, teamIns.BitIndex);
            CoreUtility.findGameObject(one, "LockMask").SetActive(!isUnlock);
            // 是否已领取
            CoreUtility.findGameObject(one, "AwardedMask").SetActive(MathTools.has_bit(cmd.got_prise_flag, teamIns.BitIndex) && MathTools.has_bit(cmd.can_into_flag, teamIns.BitIndex));
        }
        CoreUtility.findGameObjectComponent<UILabel>(gameObject, "LeftResetAllCount").text = (Localization.Get("MulPlayerPreparePanel_ResetAllCountNum") + resetAllCount);
        {
            GameObject goResetBtn = CoreUtility.findGameObject(gameObject, "ResetAllCountButton");
            if (allLeftCount == 0)
            {
                goResetBtn.GetComponent<UISprite>().spriteName = "button_big_02";
                goResetBtn.GetComponent<UnityEngine.BoxCollider>().enabled = false;
            }
            else
            {
                goResetBtn.GetComponent<UISprite>().spriteName = "button_big_01";
                goResetBtn.GetComponent<UnityEngine.BoxCollider>().enabled = true;
            }
        }
        // Lays out again because grids may have been hidden or shown above.
        InstanceListTable.Reposition();
        RecenterFirst();
    }

    public override void OnPanelEnable()
    {
        base.OnPanelEnable();
        RecenterFirst();
    }

    void OnCenter_MulInstanceGrid(GameObject go)
    {
        // Only the centered grid shows its buttons. The left arrow hides on the first grid and the
        // right arrow on the last; with 3 grids and index 2 centered, only the left arrow shows.
        int curInsIndex = -1;
        bool isCenter;
        foreach (GameObject one in m_MulInstanceList)
        {
            isCenter = (one == go);
            CoreUtility.findGameObject(one, "CreateTeamButton").SetActive(isCenter);
            CoreUtility.findGameObject(one, "AutoMatchButton").SetActive(isCenter);

            if (isCenter)
                curInsIndex = m_MulInstanceList.IndexOf(one);
        }
        if (curInsIndex >= 0)
        {
            CoreUtility.findGameObject(gameObject, "Sprite_LeftArrow").SetActive(curInsIndex > 0);
            CoreUtility.findGameObject(gameObject, "Sprite_RightArrow").SetActive(curInsIndex < (m_MulInstanceList.Count - 1));
        }
    }

    void OnCenterPreInstance()
    {
        // Steps one grid to the left; nothing happens at the first grid or when the centered
        // object is not in the list.
        GameObject goCenter = CenterOnChild.centeredObject;
        int curIndex = m_MulInstanceList.IndexOf(goCenter);

        if (curIndex < 0)
            return;

        if (curIndex > 0)
            CenterOnChild.CenterOn(m_MulInstanceList[curIndex - 1].transform);
    }

    void OnCenterNextInstance()
    {
        // Steps one grid to the right; nothing happens at the last grid or when the centered
        // object is not in the list.
        GameObject goCenter = CenterOnChild.centeredObject;
        int curIndex = m_MulInstanceList.IndexOf(goCenter);

        if (curIndex < 0)
            return;

        if (curIndex < m_MulInstanceList.Count - 1)
            CenterOnChild.CenterOn(m_MulInstanceList[curIndex + 1].transform);
    }

    /// <summary>
    /// Fills one grid from config; the grid needs children ItemGrid_0 to ItemGrid_4, since the
    /// empty-slot loop does not check for null.
    /// </summary>
    private void SetInstanceInfo(GameObject goIns, InstanceEntry insEntry, InstanceEntry preInsEntry)
    {
        goIns.SetActive(true);

        // 名字
        UIControlUtil.SetLabelText(goIns, "InstanceName", insEntry.Name);
        // 贴图
        CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(goIns, "TextureMapPreview").ChangeTexture(insEntry.ExplainImage);
        UITexture uiTexture = CoreUtility.findGameObjectComponent<UITexture>(goIns, "TextureMapPreview");
        if (null != uiTexture)
        {
            uiTexture.color = insEntry.TexColor;
            uiTexture.flip = (UIBasicSprite.Flip)insEntry.FlipTexture;
        }
        // 战力
        UIControlUtil.SetLabelText(goIns, "SuitablePower", insEntry.FightNum.ToString());
        // 预计奖励分配
        UIControlUtil.SetLabelText(goIns, "ExpGot", insEntry.AwardExp.ToString());
        // 消耗
        UIControlUtil.SetLabelText(goIns, "LevelCastCost", string.Format(Localization.Get("MulPlayerPreparePanel_CastCountDes"), "10/10"));

        // Reward entries are separated by '|', and each must split on '=' into exactly three
        // numbers: base id first, count second; the third is not used here. Example: "A=2=x|B=1=y"
        // fills two slots.
        string[] pickList = insEntry.AwardItem.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries);
        int emptyGridCount = 0;
        foreach (string item in pickList)
        {
            uint[] itemArr = CoreStringTools.StringToUInts(item, '=');
            if (3 != itemArr.Length)
                continue;

            ClientItemData cid = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(itemArr[0]);
            if (cid == null)
                continue;

            cid.ServerData.item_base.num = itemArr[1];
            UIItemGrid usedGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(goIns, "ItemGrid_" + emptyGridCount.ToString());
            if (null == usedGrid)
                break;

            usedGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            usedGrid.SetGridItem(cid);
            ++emptyGridCount;

            // Tracked so RemoveTempWatchItem can delete the temporary item on destroy.
            m_TempWatchItems.Add(cid.ItemThisID);

            UIControlUtil.SetLabelText(usedGrid.gameObject, "Name", ColorStringUtil.GetColorByPropQualityType((ItemQualityType)cid.ClientData.Quality) + cid.ClientData.ShortName);
        }
        // Clears every remaining slot up to five; with two rewards, slots 2 to 4 are cleaned and
        // their names emptied.
        for (; emptyGridCount < 5; ++emptyGridCount)
        {
            UIItemGrid emptyGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(goIns, "ItemGrid_" + emptyGridCount.ToString());
            emptyGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            emptyGrid.Clean();

            UIControlUtil.SetLabelText(emptyGrid.gameObject, "Name", "");
        }

        // 开启条件
        CoreUtility.findGameObjectComponent<UILabel>(goIns, "LockMask").text =
            (preInsEntry == null) ? "" :
            string.Format(Localization.Get("MulInstance_PrevInstanceTips"), preInsEntry.Name);
    }

    void OnCreateTeamClick(GameObject obj)
    {
        // The button sits inside a grid, so the instance id comes from the nearest
        // NGUIX_UIUserData above it.
        NGUIX_UIUserData ud = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == ud || 0 == ud.IntValue)
            return;
        InstanceEntry insEntry = RCD.InstanceEntry((ushort)ud.IntValue);
        if (insEntry == null)
            return;

        TeamInstance teamIns = RCD.SelectDic<int, TeamInstance>(ud.IntValue);
        if (teamIns == null)
            return;

        // An already collected reward only adds a broadcast hint; room creation still goes ahead.
        if (MathTools.has_bit(MulPlayerPreparePanel.Me.TeamInstanceLeftCount.got_prise_flag, teamIns.BitIndex))
        {
            // 已领取奖励，提示可重置信息
            if (BroadcastPanel.Me)
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("MulInstance_NoAwardNeedResetTips"));
        }
        // 如果正在匹配，关闭匹配
        if (QueuePanel.Me.IsInMatch)
        {
            // While matching, a dialog asks first; confirming interrupts auto-match and then sends
            // the same create request, and cancelling does nothing.
            NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"), Localization.Get("Queue_IntoTips"),
                () =>
                {
                    UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnInterruptAutoMatch, true);

                    RequestCreateInstHouseClientCmd cmd = new RequestCreateInstHouseClientCmd();
                    cmd.instance_id = insEntry.Id;
                    Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_CREATE_INST_HOUSE_CLIENT_C, cmd);
                }, NoticeDialogPanel.OnClickDoNull);
        }
        else
        {
            // 请求创建房间
            RequestCreateInstHouseClientCmd cmd = new RequestCreateInstHouseClientCmd();
            cmd.instance_id = insEntry.Id;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_CREATE_INST_HOUSE_CLIENT_C, cmd);
        }
    }

    void OnAutoMatchClick(GameObject obj)
    {
        if (QueuePanel.Me)
            QueuePanel.Me.ShowPanel();
    }

    /// <summary>
    /// Grids in display order, which is also the order used by centering and arrow steps.
    /// </summary>
    private List<GameObject> m_MulInstanceList = new List<GameObject>();
    /// <summary>
    /// Temporary item ids created for reward display, removed in OnDestroy.
    /// </summary>
    private List<uint> m_TempWatchItems = new List<uint>();

    void OnResetAllCount()
    {
        // Same remaining-count computation as the refresh; at zero no reset request is sent.
        uint allLeftCount = MulPlayerPreparePanel.Me.TeamInstanceLeftCount.total_reset_times - MulPlayerPreparePanel.Me.TeamInstanceLeftCount.cur_reset_times;
        if (allLeftCount == 0)
            return;

        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RESET_TEAM_INSTANCE_CLIENT_C, null);
    }
}
