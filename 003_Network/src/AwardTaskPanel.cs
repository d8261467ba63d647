/*
 * Shows the reward ("award") task list and lets the player start a task, claim its reward or
 * refresh the list. Each enable sends a list request to the server, and SetAwardTaskInfo rebuilds
 * the rows from a RetRequestRewardQuestListClientCmd by cloning a hidden template. Each row's
 * quest id and level go into the row's NGUIX_UIUserData, where the button callbacks read them
 * back. Item rewards are made as temporary items in ItemManager; their ids are kept in
 * m_TempWatchItems and removed on disable. RefreshAwardTask decides whether to check currency
 * using the refresh counts and cost cached by the last SetAwardTaskInfo.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 赏金任务面板
/// </summary>
public class AwardTaskPanel : PanelBase
{
    /// <summary>
    /// Assigned by the constructor, so it refers to the most recently constructed panel.
    /// </summary>
    public static AwardTaskPanel Me;
    /// <summary>
    /// Kept inactive so only its clones show; each clone is switched on explicitly once it is
    /// filled in.
    /// </summary>
    private GameObject award_template;
    /// <summary>
    /// Parent of the cloned rows; it must carry a UITable, because SetAwardTaskInfo calls
    /// Reposition on it.
    /// </summary>
    private GameObject AwardTaskContent;	//父节点
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        base.OnPanelAttach();
        award_template = CoreUtility.findGameObject(gameObject, "AwardTask_template");
        award_template.SetActive(false);
        AwardTaskContent = CoreUtility.findGameObject(gameObject, "AwardTaskContent");

        // Passing true also returns agents on inactive objects, so the hidden template gets a
        // UIItemGrid too. Rows cloned from it then already have the "Item" grid that
        // SetAwardTaskRewardInfo fills.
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

    public AwardTaskPanel()
    {
        Me = this;
    }

    public override void ShowPanel()
    {
        // Without a MainPlayerBaseComponent the level check is skipped and the panel opens.
        MainPlayerBaseComponent comEnti = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

        if (null != comEnti)
        {
            uint level = comEnti.GetValueT<uint>("Level", 0);

            // Example: with an open level of 20 and a player at level 15, the broadcast shows 20
            // and base.ShowPanel is never reached.
            if (RCD.Some().AwardTaskOpenLevel > level)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_AwardTaskPanelLimit"), RCD.Some().AwardTaskOpenLevel));
                return;
            }
        }

        base.ShowPanel();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // A fresh list is requested on every enable, so the rows reflect the server each time the
        // panel opens.
        RequestAwardTaskInfo();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Drops the temporary reward items created while the panel was shown.
        RemoveTempWatchItem();   
    }
    /// <summary>
    /// ItemThisID values of the temporary items that SetAwardTaskRewardInfo added to ItemManager.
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

    //请求数据
    public void RequestAwardTaskInfo()
    {
        Network.Message.SendCommand(
           ClientCmdFirstNumber.QUEST_CLIENTCMD,
           quest_command.REQUEST_REWARD_QUEST_CLIENTCMD_S,
           null);
    }

    //设置奖励数据
    void SetAwardTaskRewardInfo(QuestAward award, GameObject goTaskReward, uint lev)
    {
        // Hides every reward widget first, then shows only the first non-zero reward kind in the
        // order Money, Stone, Exp, Item. Later kinds stay hidden even when set. A null award
        // leaves all widgets hidden.
        if (null == goTaskReward)
        {
            return;
        }

        foreach (Transform i in goTaskReward.transform)
        {
            i.gameObject.SetActive(false);
        }

        if (award == null)
        {
            return;
        }

        if (award.Money != 0)
        {
            UILabel uiMoney = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "Gold");
            uiMoney.gameObject.SetActive(true);
            // Money is scaled by a per-level percentage from QuestParam. The cast to long keeps
            // the product from overflowing before the division, which truncates. Example: 1000
            // money with a parameter of 150 shows 1500.
            uiMoney.text = ((long)award.Money * QuestParam.Me.getAwardPriseParam((int)lev) / 100).ToString();
            return;
        }
        
        if (award.Stone != 0)
        {
            UILabel uiStone = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "StarStone");
            uiStone.gameObject.SetActive(true);
            // Stone scales linearly with the quest level: 20 stones at level 3 shows 60.
            uiStone.text = (award.Stone * lev).ToString();
            return;
        }

        if (award.Exp != 0)
        {
            UILabel uiExp = CoreUtility.findGameObjectComponent<UILabel>(goTaskReward, "Exp");
            uiExp.gameObject.SetActive(true);
            uiExp.text = (award.Exp * lev).ToString();
            return;
        }

        if (!string.IsNullOrEmpty(award.Item))
        {
            // Item is "baseId=count". Only a string that yields exactly two numbers is used, and
            // the count is multiplied by the level. Example: "3001=2" at level 4 shows item 3001
            // with count 8.
            uint[] item_strs = CoreStringTools.StringToUInts(award.Item, '=');

            if (2 == item_strs.Length)
            {
                ClientItemData idata = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(item_strs[0]);

                if (idata != null)
                {
                    idata.ServerData.item_base.num = item_strs[1] * lev;
                    UIItemGrid uig = CoreUtility.findGameObjectComponent<UIItemGrid>(goTaskReward, "Item");
                    uig.SetGridItem(idata);
                    // Recorded so RemoveTempWatchItem can delete the temporary item when the panel
                    // is disabled.
                    m_TempWatchItems.Add(idata.ItemThisID);
                }
            }
        }
    }

    /// <summary>
    /// Holds the last list passed in while the panel had no gameObject or was not visible.
    /// </summary>
    RetRequestRewardQuestListClientCmd m_RewardQuestList;    
    //设置数据
    public void SetAwardTaskInfo(RetRequestRewardQuestListClientCmd cmd)
    {
        // While hidden, the list is only stored and no rows are built.
        if (null == gameObject || !visible)
        {
            m_RewardQuestList = cmd;
            return;
        }

        if (null == AwardTaskContent)
        {
            return;
        }

        // Previous rows are destroyed before rebuilding, so rows are never duplicated across
        // calls.
        foreach (GameObject i in AwardTaskList)
        {
            GameObject.DestroyImmediate(i);
        }

        AwardTaskList.Clear();    //清空

        //刷新时间
        CoreUtility.findGameObject(gameObject, "RefreshTime").GetComponent<UILabel>().text = cmd.next_refresh_hour.ToString() + ":00";

        //完成数量
        CoreUtility.findGameObject(gameObject, "DoneNum").GetComponent<UILabel>().text = cmd.today_finish_num.ToString() + "/5";

        //刷新花费
        string SpriteName;
        // Once free refreshes are used up, the paid cost is shown; otherwise the cost reads 0 and
        // the label shows remaining and total free refreshes. Example: 3 free and 1 used formats
        // as 2 and 3.
        if (cmd.refresh_times >= cmd.free_refresh_times)
        {
            CoreUtility.findGameObject(gameObject, "RefreshCost").GetComponent<UILabel>().text = cmd.next_fresh_cost_stone_num.ToString();

            CoreUtility.findGameObject(gameObject, "FreeTimes").GetComponent<UILabel>().text = Localization.Get("Task_Fresh");

        }
        else
        {
            CoreUtility.findGameObject(gameObject, "RefreshCost").GetComponent<UILabel>().text = "0";

            SpriteName = Localization.Get("Task_FreeRefresh");

            SpriteName = string.Format(SpriteName, cmd.free_refresh_times - cmd.refresh_times, cmd.free_refresh_times);

            CoreUtility.findGameObject(gameObject, "FreeTimes").GetComponent<UILabel>().text = SpriteName;
        }

        // Cached for RefreshAwardTask, which decides from these values whether a currency check is
        // needed.
        NextRefreshCost = cmd.next_fresh_cost_stone_num;
        RefreshTimes = cmd.refresh_times;
        FreeRefreshTimes = cmd.free_refresh_times;

        //数据显示
        for (int i = 0; i < cmd.num; i++)
        {
            QuestAwardRecord data = cmd.data[i];

            QuestAward csv = RCD.QuestAward((int)data.id);

            GameObject award_task = NGUITools.AddChild(AwardTaskContent, award_template);

            //标题
            CoreUtility.findGameObject(award_task, "TaskName").GetComponent<UILabel>().text = csv.Name;
            //任务图标
            CoreUtility.findGameObjectComponent<UISprite>(award_task, "TaskIcon").spriteName = csv.Icon;
            //任务图标框特效
            UISprite spriteTaskLevel = CoreUtility.findGameObjectComponentX<UISprite>(award_task, "TaskIcon.SpriteTaskLevel");
            // Levels 1 to 5 pick the frame color; any other level keeps the template's sprite.
            switch (data.level)
            {
                case 1:
                    spriteTaskLevel.spriteName = "grid_white_01";
                    break;
                case 2:
                    spriteTaskLevel.spriteName = "grid_green_01";
                    break;
                case 3:
                    spriteTaskLevel.spriteName = "grid_blue_01";
                    break;
                case 4:
                    spriteTaskLevel.spriteName = "grid_purple_01";
                    break;
                case 5:
                    spriteTaskLevel.spriteName = "grid_orange_01";
                    break;
            }

            //任务星级
            for (int num = 0; num < 5; num++)
            {
                if (num < data.level)
                {
                    CoreUtility.findGameObjectComponent<UISprite>(award_task, "Star_" + num.ToString()).spriteName = "star_m_01";
                }
                else
                {
                    CoreUtility.findGameObjectComponent<UISprite>(award_task, "Star_" + num.ToString()).spriteName = "star_m_02";
                }
            }

            //任务目标
            CoreUtility.findGameObject(award_task, "TaskGoal").GetComponent<UILabel>().text = csv.Goal;

            //任务报酬
            SetAwardTaskRewardInfo(csv, CoreUtility.findGameObject(award_task, "TaskReward"), data.level);

            GameObject go = CoreUtility.findGameObject(award_task, "GoButton");
            GameObject gr = CoreUtility.findGameObject(award_task, "GetButton");
            GameObject gm = CoreUtility.findGameObject(award_task, "OverMask");

            // Unaccepted and unfinished tasks both show Go, finished ones show Get, and over ones
            // show the mask. Other step values leave the template's visibility.
            switch ((QuestStep)(data.step))
            {
                case QuestStep.QuestStep_NotGet:        //没接取
                    {
                        go.SetActive(true);
                        gr.SetActive(false);
                        gm.SetActive(false);
                    }
                    break;
                case QuestStep.QuestStep_NotFinish:     //没完成
                    {
                        go.SetActive(true);
                        gr.SetActive(false);
                        gm.SetActive(false);
                    }
                    break;
                case QuestStep.QuestStep_Finish:        //完成没领取奖励
                    {
                        go.SetActive(false);
                        gr.SetActive(true);
                        gm.SetActive(false);
                    }
                    break;
                case QuestStep.QuestStep_Over:          //任务完成
                    {
                        go.SetActive(false);
                        gr.SetActive(false);
                        gm.SetActive(true);
                    }
                    break;
            }
            //把ID储存在task控件里面
            award_task.name = "AwardTask_" + i.ToString();
            // The callbacks find this component on the parent of the clicked button and read the
            // quest id from IntValue; LongValue holds the level.
            NGUIX_UIUserData ngui_user_data = award_task.GetComponent<NGUIX_UIUserData>();
            ngui_user_data.IntValue = (int)cmd.data[i].id;
            ngui_user_data.LongValue = cmd.data[i].level;

            award_task.SetActive(true);

            AwardTaskList.Add(award_task);
        }

        //位置
        AwardTaskContent.GetComponent<UITable>().Reposition();
        CoreUtility.findGameObject(gameObject, "AwardTaskPanel").GetComponent<UIScrollView>().ResetPosition();
    }
    
    /// <summary>
    /// Rows currently shown; emptied and destroyed at each rebuild.
    /// </summary>
    List<GameObject> AwardTaskList = new List<GameObject>();
    #region 控件回调函数
    void GoForAwardTask(GameObject obj)
    {
        // The button's parent is the row, whose user data holds the quest id.
        GameObject goTask = obj.transform.parent.gameObject;
        int id = goTask.GetComponent<NGUIX_UIUserData>().IntValue;

        {//直接进入副本
            uint instanceId = RCD.QuestAward(id).InstanceId; 
            InstanceUtil.RequestIntoInstance(instanceId);

            // Records this panel type in BackTownShowPanelUtil after the instance request is sent.
            BackTownShowPanelUtil.PanelType = BackTownShowPanelType.AwardTaskPanel;
        }
    }

    void GetAwardTaskItem(GameObject obj)
    {
        GameObject goTask = obj.transform.parent.gameObject;
        int id = goTask.GetComponent<NGUIX_UIUserData>().IntValue;

        RequestRewardQuestPriseClientCmd cmd = new RequestRewardQuestPriseClientCmd();

        // The quest id is sent as the command's index.
        cmd.index = (uint)id;

        Network.Message.SendCommand(
           ClientCmdFirstNumber.QUEST_CLIENTCMD,
           quest_command.REQUEST_REWARD_QUEST_PRISE_CLIENTCMD_S,
           cmd);

        { // 打点：请求领取任务奖励
            // The analytics begin and complete calls are made together, with the same id, right
            // after sending the claim.
            DCAgentWrapper.taskBegin(id.ToString(), 6);
            DCAgentWrapper.taskComplete(id.ToString());
        }
    }

    void RefreshAwardTask()
    {
        // Currency is checked only once free refreshes are used up. Before any list arrives, all
        // three fields are 0, so 0 >= 0 leads to a check against a cost of 0.
        if (RefreshTimes >= FreeRefreshTimes)
        {
            //钻石不够
            if (NextRefreshCost > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real))
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NotEnoughRealMoney"));
                return;
            }
        }

        RefreshRewardQuestClientCmd cmd = new RefreshRewardQuestClientCmd();

        Network.Message.SendCommand(
           ClientCmdFirstNumber.QUEST_CLIENTCMD,
           quest_command.REFRESH_REWARD_QUEST_CLIENTCMD_S,
           cmd);
    }
    #endregion

    /// <summary>
    /// The three fields are copied from the last list passed to SetAwardTaskInfo.
    /// </summary>
    uint NextRefreshCost;   //下次刷新将要消耗的钻石数量
    uint RefreshTimes;      //已经刷新次数
    uint FreeRefreshTimes;  //免费刷新数量
}
