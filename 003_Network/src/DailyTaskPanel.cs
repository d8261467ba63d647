/*
 * Shows the daily task list, with per-task progress, reward and buttons for going to the task or
 * claiming its reward. Each enable requests the list, and SetDailyTaskInfo first sets the HUD icon
 * flag when any task is complete but unclaimed. It then rebuilds the rows from a hidden template,
 * storing each task id and param_1 in the row's NGUIX_UIUserData. The first row is handled
 * specially: it is named from its id and hidden when its param_1 is 0. Rows whose target type is
 * WorldLevelEvery take their goal, level limit and reward from the instance in param_1 via
 * SetDailyTaskMainTaskInfo and CanGoMainTaskLevel. Item rewards create temporary items that are
 * removed on disable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 日常任务面板
/// </summary>
public class DailyTaskPanel : PanelBase
{
    /// <summary>
    /// Assigned by the constructor, so it refers to the most recently constructed panel.
    /// </summary>
    public static DailyTaskPanel Me;
    private GameObject daily_template;
	/// <summary>
	/// Parent of the cloned rows; it needs a UITable for Reposition and is searched by
	/// CanGoMainTaskLevel.
	/// </summary>
	private GameObject DailyTaskContent;	//父节点	
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true ;
        base.OnPanelAttach();
        DailyTaskContent = CoreUtility.findGameObject(gameObject, "DailyTaskContent");
        daily_template = CoreUtility.findGameObject(gameObject, "DailyTask_template");
        // Stays inactive so only its clones are visible.
        daily_template.SetActive(false);

        // Passing true also reaches inactive children, so the template's item grid gets a
        // UIItemGrid that its clones inherit.
        UIItemGridAgent[] comps = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        UIItemGrid c;
        foreach (UIItemGridAgent i in comps)
        {
            c = CoreUtility.AttachUniqueComponent<UIItemGrid>(i.gameObject);
            if (c)
            {
                c.CopyFromAgent();
            }
        }
    }

    public DailyTaskPanel()
    {
        Me = this;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each enable asks the server for the current list.
        RequestTaskInfo();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        RemoveTempWatchItem();
    }

    //请求数据
    public void RequestTaskInfo()
    {
        Network.Message.SendCommand(
           ClientCmdFirstNumber.QUEST_CLIENTCMD,
           quest_command.REQUEST_DAILY_QUEST_LIST_CLIENTCMD_S,
           null);
    }
    /// <summary>
    /// ItemThisID values of the temporary reward items, removed by RemoveTempWatchItem on disable.
    /// </summary>
    List<uint> m_TempWatchItems = new List<uint>();
    void RemoveTempWatchItem()
    {
        for (int i = 0, smax = m_TempWatchItems.Count; i < smax; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempWatchItems[i]);
        }
        m_TempWatchItems.Clear();
    }

    void SetDailyTaskMainTaskInfo(QuestDailyInfoToClient data, QuestDaily csv, GameObject dailyTask)
    {
        // param_1 is read as an instance id, narrowed to ushort. Without a matching instance, the
        // goal is blanked and all reward widgets are hidden.
        InstanceEntry ie = RCD.InstanceEntry((ushort)data.param_1);

        if (ie == null)
        {
            CoreUtility.findGameObjectComponent<UILabel>(dailyTask, "TaskGoal").text = "";
             
            SetDailyTaskRewardInfo(null, CoreUtility.findGameObject(dailyTask, "TaskReward"));

            return;
        }

        //限制
        GameObject levLimit = CoreUtility.findGameObject(dailyTask, "LevelLimit");
        uint limit = 0;
        // The level-limit label is hidden by default and shown with the required level only when
        // CanGoMainTaskLevel fails.
        levLimit.SetActive(false);

        if (!CanGoMainTaskLevel(out limit))
        {
            levLimit.SetActive(true);

            string text = Localization.Get("Instance_LevelLimit");
            text = string.Format(text, limit);
            UIControlUtil.SetLabelText(dailyTask, "LevelLimit", text);
        }

        //目标
        CoreUtility.findGameObject(dailyTask, "TaskGoal").GetComponent<UILabel>().text = Localization.Get("TaskPanel_FinishInstanceText") + ie.Name;

        //奖励
        MainQuestExtraAward mainTaskAward = RCD.SelectDic<int, MainQuestExtraAward>((int)ie.Id);

        if (mainTaskAward == null)
        {
            SetDailyTaskRewardInfo(null, CoreUtility.findGameObject(dailyTask, "TaskReward"));
            return;
        }

        QuestDaily tempDaily = new QuestDaily();

        tempDaily.TaskRewardMoney = (int)mainTaskAward.Money;

        if (mainTaskAward.Item != 0)
        {
            // A main-quest item reward is always shown with a count of 1.
            tempDaily.TaskRewardItem = mainTaskAward.Item.ToString() + "=1";
        }

        SetDailyTaskRewardInfo(tempDaily, CoreUtility.findGameObject(dailyTask, "TaskReward"));
    }

    /// <summary>
    /// Returns true when the "DailyTask_1" row, its instance or the instance group is missing,
    /// leaving limitLevel at 0. Otherwise limitLevel is the group's Minlev. Example: Minlev 30 and
    /// player level 25 return false with limit 30.
    /// </summary>
    public bool CanGoMainTaskLevel(out uint limitLevel)
    {
        limitLevel = 0;

        NGUIX_UIUserData task = CoreUtility.findGameObjectComponent<NGUIX_UIUserData>(DailyTaskContent, "DailyTask_1");

        if (null == task)
        {
            return true;
        }

        // LongValue here is the param_1 that SetDailyTaskInfo stored on the row.
        InstanceEntry ie = RCD.InstanceEntry((ushort)task.LongValue);

        if (ie == null)
        {
            return true;
        }

        EntityBaseComponent communityData = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // A missing player component leaves the level at 0, so any group with a positive minimum
        // level fails.
        uint playerLevel = 0;
        if (null != communityData)
        {
            playerLevel = communityData.GetValueT<uint>("Level", 0);
        }

        // InstanceGroup表的minlev
        InstanceGroupEntry temp = RCD.GetMyInstanceGroup(ie.Id);
        if (temp != null)
        {
            limitLevel = (uint)temp.Minlev;
            if (playerLevel < temp.Minlev)
            {
                return false;
            }
        }

        return true;
    }

    //设置奖励数据
    void SetDailyTaskRewardInfo(QuestDaily daily, GameObject goTaskReward)
    {
        // Hides every widget, then shows only the first non-zero reward in the order Energy,
        // Money, Diamond, Exp, Item. Amounts are shown as stored, without level scaling; a null
        // entry leaves everything hidden.
        if (null == goTaskReward)
        {
            return;
        }

        foreach (Transform i in goTaskReward.transform)
        {
            i.gameObject.SetActive(false);
        }

        if (daily == null)
        {
            return;
        }

        if (daily.TaskRewardEnergy != 0)
        {
            UILabel uiStrength = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "Strength");
            uiStrength.gameObject.SetActive(true);
            uiStrength.text = daily.TaskRewardEnergy.ToString();
            return;
        }

        if (daily.TaskRewardMoney != 0)
        {
            UILabel uiMoney = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "Gold");
            uiMoney.gameObject.SetActive(true);
            uiMoney.text = daily.TaskRewardMoney.ToString();
            return;
        }

        if (daily.TaskRewardDiamond != 0)
        {
            UILabel uiStone = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "StarStone");
            uiStone.gameObject.SetActive(true);
            uiStone.text = daily.TaskRewardDiamond.ToString();
            return;
        }

        if (daily.TaskRewardExp != 0)
        {
            UILabel uiExp = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "Exp");
            uiExp.gameObject.SetActive(true);
            uiExp.text = daily.TaskRewardExp.ToString();
            return;
        }

        if (!string.IsNullOrEmpty(daily.TaskRewardItem))
        {
            // Expects "baseId=count"; any other count of numbers shows nothing.
            uint[] item_strs = CoreStringTools.StringToUInts(daily.TaskRewardItem, '=');

            if (2 == item_strs.Length)
            {
                ClientItemData idata = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(item_strs[0]);
                if (null != idata)
                {
                    idata.ServerData.item_base.num = item_strs[1];
                    UIItemGrid uig = CoreUtility.findGameObjectComponent<UIItemGrid>(goTaskReward, "Item");
                    uig.gameObject.SetActive(true);
                    // The grid is switched on explicitly and given the temporary-item tips
                    // callback before the item is set.
                    uig.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
                    uig.SetGridItem(idata);
                    m_TempWatchItems.Add(idata.ItemThisID);
                }
            }
        }
    }

    /// <summary>
    /// Holds the last list received while the panel had no gameObject.
    /// </summary>
    RetRequestDailyQuestListClientCmd m_DailyQuestList;    
    //设置数据
    public void SetDailyTaskInfo(RetRequestDailyQuestListClientCmd cmd)
    {
        // The HUD flag is computed before the gameObject check, so the icon updates even when the
        // panel has not been built. It scans all of cmd.data, not just the first cmd.num entries.
        bool bInfo = false;
        foreach(QuestDailyInfoToClient info in cmd.data)
        {
            if (info.is_complete != 0 && info.is_over == 0)
            {//有任务完成但是未领取
                bInfo = true;
                break;
            }
        }
        HUDPanel.Me.EnableFunctionIconFlag("DailyTaskPanel", bInfo);

        if (null == gameObject)
        {
            m_DailyQuestList = cmd;
            return;
        }

        if (null == DailyTaskContent)
        {
            return;
        }

        // Old rows are detached from the content node before being destroyed.
        foreach (GameObject i in DailyTaskList)
        {
            i.transform.SetParent(null);
            GameObject.DestroyImmediate(i);
        }

		DailyTaskList.Clear ();    //清空

        //数据显示
        for (int i = 0; i < cmd.num; i++)
        {
            QuestDailyInfoToClient data = cmd.data[i];

            QuestDaily csv = RCD.QuestDaily((int)data.id);

            // Tasks missing from the QuestDaily table get no row.
            if (csv == null)
            {
                continue;
            }

            GameObject daily_task = NGUITools.AddChild(DailyTaskContent, daily_template);

            ///记录进该任务的ID
            NGUIX_UIUserData ngui_data = NGUIX_UIUserData.AttachTo(daily_task);
            ngui_data.IntValue = csv.id;
            ngui_data.LongValue = (long)data.param_1;

            //图标
            CoreUtility.findGameObject(daily_task, "TaskIcon").GetComponent<UISprite>().spriteName = csv.Icon;

            //任务目标
            CoreUtility.findGameObject(daily_task, "TaskGoal").GetComponent<UILabel>().text = csv.Goal;

            //名称
            string name = "[4C4C4C]" + csv.Name;

            //设置最近可完成任务
            if (0 == i)
            {
                // The first row is named from its own id. When its param_1 is 0 it stays inactive,
                // and it is not added to DailyTaskList.
                daily_task.name = "DailyTask_" + cmd.data[0].id.ToString();

                if (0 == cmd.data[0].param_1) {
                    daily_task.SetActive(false);
                    continue;
                }
            }
            
            //是否完成
            if (1 == data.is_complete)          //完成了
            {
                if (data.is_over == 1)              //完成了，有领取奖励
                {
                    //排除 主线任务显示领取
                    if (i != 0)
                    {
                        daily_task.name = "DailyTask_2_" + cmd.data[i].id.ToString();
                    }
                    //按钮控制
                    CoreUtility.findGameObject(daily_task, "GetButton").SetActive(false);
                    CoreUtility.findGameObject(daily_task, "GoButton").SetActive(false);
                }
                else                                    //完成了，没有领取奖励
                {
                    //排除 主线任务显示领取
                    if (i != 0)
                    {
                        daily_task.name = "DailyTask_1_" + cmd.data[i].id.ToString();
                    }
                    //按钮控制
                    CoreUtility.findGameObject(daily_task, "GetButton").SetActive(true);
                    CoreUtility.findGameObject(daily_task, "GoButton").SetActive(false);
                }
            }
            else     //没有完成
            {
                //珍藏了任务ID
                if (i != 0)
                {
                    daily_task.name = "DailyTask_2_" + cmd.data[i].id.ToString();
                }
                if (csv.Target != "")
                {
                    // Target is split on '=' and the second number is the required count. Example:
                    // a required count of 5 with got_num 2 appends "2/5" in red; a count of 1
                    // shows no progress.
                    int[] target = CoreStringTools.StringToInts(csv.Target, '=');
                    if (target[1] > 1)
                    {
                        name = name + "[C32900]" + data.got_num.ToString() + "/" + target[1].ToString();
                    }
                    //按钮控制
                    CoreUtility.findGameObject(daily_task, "GetButton").SetActive(false);
                    CoreUtility.findGameObject(daily_task, "GoButton").SetActive(true);
                }
                else
                {
                    // A task with an empty Target gets neither button.
                    CoreUtility.findGameObject(daily_task, "GetButton").SetActive(false);
                    CoreUtility.findGameObject(daily_task, "GoButton").SetActive(false);
                }
            }

            //任务名称
            CoreUtility.findGameObject(daily_task, "TaskName").GetComponent<UILabel>().text = name;

            daily_task.SetActive(true);

            DailyTaskList.Add(daily_task);
            
            //排除 主线任务显示 每日游戏等级限制
            CoreUtility.findGameObject(daily_task, "NameBar").SetActive(false);
            GameObject levelLimit = CoreUtility.findGameObject(daily_task, "LevelLimit");
            if (QuestTargetType.QuestTargetType_WorldLevelEvery == csv.TargetType)
            {
                levelLimit.SetActive(true);
                CoreUtility.findGameObject(daily_task, "NameBar").SetActive(true);
                SetDailyTaskMainTaskInfo(data, csv, daily_task);
            }
            else
            {
                levelLimit.SetActive(false);
                //任务奖励
                SetDailyTaskRewardInfo(csv, CoreUtility.findGameObject(daily_task, "TaskReward"));
            }

        }

        //位置
        DailyTaskContent.GetComponent<UITable>().Reposition();
        CoreUtility.findGameObject(gameObject, "DailyTaskPanel").GetComponent<UIScrollView>().ResetPosition();
    }

	List<GameObject> DailyTaskList = new List<GameObject>();
    #region 控件回调函数
    void GoForDailyTask(GameObject obj)
    {
        // The clicked button's parent is the row holding the task id.
        NGUIX_UIUserData commUIUser = (NGUIX_UIUserData)obj.transform.parent.GetComponent<NGUIX_UIUserData>();

        if (null == commUIUser)
        {
            return;
        }

        QuestDaily curTask = RCD.QuestDaily(commUIUser.IntValue);

        if (curTask == null)
        {
            return;
        }

        QuestTargetType targetType = curTask.TargetType;

        // A target of QuestTargetType_Max is treated as having no destination.
        if (QuestTargetType.QuestTargetType_Max == targetType)
        {
            return;
        }

        // Cases that break fall through to ClosePanel, including GuildBoss after its no-guild
        // message and Gank when MulPlayerPreparePanel.Me is null. WorldLevelEvery and unlisted
        // types return without closing.
        switch (targetType)
        {
            case QuestTargetType.QuestTargetType_BossLevel: //击杀怪物
                {
                    WorldMapPanel.Me.ShowPanel();
                }
                break;
            case QuestTargetType.QuestTargetType_WorldLevel: //进入副本
                {
                    WorldMapPanel.Me.ShowPanel();
                }
                break;
            case QuestTargetType.QuestTargetType_EquipBlend: //神匠兑换
                {
                    OperateEquipPanel.Me.ShowPanel();
                }
                break;
            case QuestTargetType.QuestTargetType_GuildBoss: //公会BOSS
                {
                    if (TSingleton<GuildManager>.Me.m_MyGuildInfo == null)
                    {
                        string notInGuildInfo = Localization.Get("ChatNoGuild");
                        if (!string.IsNullOrEmpty(notInGuildInfo))
                            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + notInGuildInfo);
                    }
                }
                break;
            case QuestTargetType.QuestTargetType_BraveMan: //勇者挑战
                {
                    ArenaPanel.Me.ShowPanel();
                }
                break;
            case QuestTargetType.QuestTargetType_Gank: //击杀
                {
                    if (MulPlayerPreparePanel.Me != null)
                    {
                        MulPlayerPreparePanel.Me.ShowPanel();
                    }
                }
                break;
            case QuestTargetType.QuestTargetType_Ancient: //伏击
                {
                    if (MulPlayerPreparePanel.Me != null)
                    {
                        ArenaPanel.Me.ShowPanel();
                    }
                }
                break;
            case QuestTargetType.QuestTargetType_WorldLevelEvery:
                {
                    uint limitLevel = 0;
                    // The level is checked before the world map opens; on failure a red system
                    // message shows the required level.
                    if (!CanGoMainTaskLevel(out limitLevel))
                    {
                        string text = Localization.Get("Instance_LevelLimit");
                        text = string.Format(text, limitLevel);
                        TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + text);

                        return;
                    }

                    WorldMapPanel.Me.ShowPanel(); 
                }
                return;
            default:
                return;
        }

        //关闭面板
        ClosePanel();
    }

    void GetDailyTaskItem(GameObject obj)
    {
        NGUIX_UIUserData questIndex = obj.transform.parent.GetComponent<NGUIX_UIUserData>();
        if(null == questIndex)
            return;
        //请求领取任务奖励
        RequestDailyQuestPrise cmd = new RequestDailyQuestPrise();

        // The claim request carries the table task id stored on the row.
        cmd.id = (uint)questIndex.IntValue;

        Network.Message.SendCommand(
           ClientCmdFirstNumber.QUEST_CLIENTCMD,
           quest_command.REQUEST_DAILY_QUEST_PRISE_CLIENTCMD_S,
           cmd);

        { // 日常任务统计埋点
            // Analytics begin and complete are sent together, with type 4, right after the claim
            // request.
            DCAgentWrapper.taskBegin(questIndex.IntValue.ToString(), 4);
            DCAgentWrapper.taskComplete(questIndex.IntValue.ToString());
        }
    }
    #endregion
}
