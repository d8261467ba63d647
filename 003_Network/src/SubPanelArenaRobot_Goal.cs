/*
 * Lists shadow-arena achievement goals with their rewards and claim buttons, and shows the
 * player's rank payout. Rows are cloned from a hidden template the first time a server achievement
 * message arrives. After that, each message only updates state: GoalAwardState reads a reached bit
 * and a claimed bit from two 32-bit masks, using the goal id as the bit position. OnGetGoalAward
 * sends a claim request only for goals that are reached and not yet claimed. Temporary items made
 * for reward icons are tracked so ClearData can remove them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubPanelArenaRobot_Goal : SubPanelBase
{
    /// <summary>
    /// Number of reward slots per row, named Item_0 and Item_1; extra rewards are dropped.
    /// </summary>
    public const uint MaxAwardItemNum = 2;
    private GameObject m_GoalGridObj;
    private GameObject m_GoalParentObj;
    private List<uint> m_TempThisIds = new List<uint>();

    /// <summary>
    /// Latest server message holding the reached and claimed bit masks; null until the first
    /// message, which makes every goal count as not reached.
    /// </summary>
    private RetAchievementInfoShadowCmd achivementInfo;

    public override void Awake()
    {
        base.Awake();

        m_GoalGridObj = CoreUtility.findGameObject(gameObject, "GoalGrid");
        m_GoalGridObj.SetActive(false);
        m_GoalParentObj = CoreUtility.findGameObjectX(gameObject, "ClipPanel.Table");
    }

    /// <summary>
    /// Sets the goal text and fills up to MaxAwardItemNum reward icons with temporary items whose
    /// count is the award quantity; i is kept outside the loop so the second loop hides exactly the
    /// slots left unfilled.
    /// </summary>
    private void SetGridData(GameObject obj, ShadowAchievementPrise info)
    {
        UIControlUtil.SetLabelText(obj, "Goal", info.text);

        List<AwardItem> itemList = info.Awards;
        int i = 0;
        for (int count = itemList.Count; i < count; i++)
        {
            if (i >= MaxAwardItemNum)
            {
                break;
            }
            ClientItemData clientItem = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(itemList[i].item_id);
            clientItem.ServerData.item_base.num = itemList[i].item_num;
            m_TempThisIds.Add(clientItem.ItemThisID);

            UIItemGrid awardItem = CoreUtility.findGameObjectComponent<UIItemGrid>(obj, "Item_" + i.ToString());
            awardItem.gameObject.SetActive(true);
            awardItem.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            awardItem.gameObject.SetActive(true);
            awardItem.SetGridItem(clientItem);
        }
        // Example: a goal with one reward fills Item_0, and this loop hides Item_1; missing slot
        // objects are skipped.
        for (int j = i; j < MaxAwardItemNum; j++)
        {
            GameObject goItem = CoreUtility.findGameObject(obj, "Item_" + j.ToString());
            if (null != goItem)
            {
                goItem.SetActive(false);
            }
        }
    }

    public void OnRetAchievementInfoShadowCmd(RetAchievementInfoShadowCmd cmd)
    {
        achivementInfo = cmd;

        // Rows are created only while the container is empty, so later messages reuse the existing
        // rows and just refresh their state.
        if (m_GoalParentObj.transform.childCount <= 0)
        {
            CreateGrids();
        }
        ResetGridState();
    }

    /// <summary>
    /// Creates one row per entry in RCD.m_ShadowAchievementPrise except the entry at index 0,
    /// storing the goal id in IntValue for later state lookups and clicks.
    /// </summary>
    private void CreateGrids()
    {
        for (int i = 0, count = RCD.m_ShadowAchievementPrise.Count; i < count; i++)
        {
            if (i != 0)
            {
                GameObject obj = NGUITools.AddChild(m_GoalParentObj, m_GoalGridObj);
                obj.SetActive(true);
                NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
                userData.IntValue = (int)RCD.m_ShadowAchievementPrise[i].Id;

                SetGridData(obj, RCD.m_ShadowAchievementPrise[i]);
            }
        }
    }

    /// <summary>
    /// Does nothing before the first server message. Otherwise it sets the button text, sprite and
    /// object name for every row from its goal state, then lays the table out again.
    /// </summary>
    private void ResetGridState()
    {
        if (achivementInfo == null) return;

        NGUIX_UIUserData[] uiUserDatas = m_GoalParentObj.GetComponentsInChildren<NGUIX_UIUserData>(true);
        for (int i = 0, count = uiUserDatas.Length; i < count; i++)
        {
            UISprite buttonSprite = CoreUtility.findGameObjectComponent<UISprite>(uiUserDatas[i].gameObject, "FightButton");
            GoalState goalState = GoalAwardState(RCD.ShadowAchievementPrise((uint)uiUserDatas[i].IntValue));
            if (goalState == GoalState.GoalState_NoReach)
            {
                UIControlUtil.SetLabelText(uiUserDatas[i].gameObject, "GetText", Localization.Get("Get"));
                buttonSprite.spriteName = "button_04";
                // Names are Goal_ plus a state digit (0 reached, 1 not reached, 2 claimed) plus
                // the id in two digits; for example, a reached goal 5 becomes Goal_005, so name
                // order groups claimable goals first.
                uiUserDatas[i].gameObject.name = "Goal_1" + string.Format("{0:00}", uiUserDatas[i].IntValue);
            }
            else if (GoalState.GoalState_Reach == goalState)
            {
                UIControlUtil.SetLabelText(uiUserDatas[i].gameObject, "GetText", Localization.Get("Get"));
                buttonSprite.spriteName = "button_01";
                uiUserDatas[i].gameObject.name = "Goal_0" + string.Format("{0:00}", uiUserDatas[i].IntValue);
            }
            else
            {
                UIControlUtil.SetLabelText(uiUserDatas[i].gameObject, "GetText", Localization.Get("HasGeted"));
                buttonSprite.spriteName = "button_04";
                uiUserDatas[i].gameObject.name = "Goal_2" + string.Format("{0:00}", uiUserDatas[i].IntValue);
            }
        }

        UIControlUtil.RepositionTable(m_GoalParentObj);
    }

    public enum GoalState
    {
        GoalState_NoReach = 0,
        GoalState_Reach = 1,
        GoalState_GetAward = 2,
    };

    /// <summary>
    /// Returns not reached when there is no server data, no goal, or an id above 32, since the
    /// masks have only 32 bits.
    /// </summary>
    private GoalState GoalAwardState(ShadowAchievementPrise prise)
    {
        if (achivementInfo == null) return GoalState.GoalState_NoReach;

        if (prise == null || prise.Id > 32)
        {
            return GoalState.GoalState_NoReach;
        }
        // Goal id n maps to bit n-1; for example, id 3 gives mask 4. The goal is claimed only when
        // the bit is set in both achievement_flag and got_flag, and reached when it is set only in
        // achievement_flag.
        uint mask = 1u << ((int)prise.Id - 1);
        if ((achivementInfo.achievement_flag & mask) != 0u)
        {
            if ((achivementInfo.got_flag & mask) != 0u)
            {
                return GoalState.GoalState_GetAward;
            }
            else
            {
                return GoalState.GoalState_Reach;
            }
        }
        return GoalState.GoalState_NoReach;
    }

    /// <summary>
    /// Destroys the rows before removing the tracked temporary items; the empty container then lets
    /// the next server message rebuild the rows through CreateGrids.
    /// </summary>
    public void ClearData()
    {
        CoreUtility.DestroyAllChildrenImmediate(m_GoalParentObj);
        for (int i = 0, count = m_TempThisIds.Count; i < count; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempThisIds[i]);
        }
        m_TempThisIds.Clear();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UIControlUtil.RepositionTable(m_GoalParentObj);
        UIControlUtil.RepositionUIScrollViewInChildren(gameObject, "ClipPanel");
    }

    private void OnGetGoalAward(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null != userData)
        {
            GoalState goalState = GoalAwardState(RCD.ShadowAchievementPrise((uint)userData.IntValue));
            // Clicks on goals that are not reached, or already claimed, send nothing.
            if (GoalState.GoalState_Reach != goalState)
            {
                return;
            }
            GetAchievementPriseShadowCmd cmd = new GetAchievementPriseShadowCmd();
            cmd.id = (uint)userData.IntValue;
            Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_ACHIEVEMENT_PRISE_SHADOWCMD_C, cmd);
        }
    }

    public void OnRankChange()
    {
        UIControlUtil.SetLabelText(gameObject, "MyRank", ArenaRobotPanel.Me.MyRank.ToString());
        List<AwardItem> awards = RCD.GetShadowPriceByRank((uint)ArenaRobotPanel.Me.MyRank);
        // The rank payout table is read as money in the first award and honour in the second;
        // anything shorter than two awards shows 0 for both.
        if (awards != null && awards.Count >= 2)
        {
            UIControlUtil.SetLabelText(gameObject, "MyRankMoney", awards[0].item_num.ToString());
            UIControlUtil.SetLabelText(gameObject, "MyRankHonour", awards[1].item_num.ToString());
        }
        else
        {
            UIControlUtil.SetLabelText(gameObject, "MyRankMoney", "0");
            UIControlUtil.SetLabelText(gameObject, "MyRankHonour", "0");
        }
    }
}
