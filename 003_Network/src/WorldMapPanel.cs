/*
 * Drives the world map: instance groups are children named "DiTu_<id>" that a UICenterOnChild
 * scroll view centres on. SetWorldMapInfo shows or hides groups and instance buttons from the
 * player's level and the scores in InstanceAreaInfo. Centering a group fires OnCenterGroup, which
 * updates the arrows, asks the server for that group's chest status and places the lock animation
 * on the current instance. The server replies arrive through SetInstanceBoxInfo and
 * SetGetInstanceBoxResult, which fill m_BoxGetStatus and refresh the box sub-panel. Me is set in
 * the constructor. A centering request made while gameObject is null is stored in
 * m_WantShowGroupIndex and applied in WantShowPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//  世界地图界面

class WorldMapPanel : PanelBase
{

    /// <summary>
    /// Null until a chest-status reply arrives. ResetUI clears it on every show.
    /// </summary>
    public WorldMapBoxGetStatus m_BoxGetStatus = null;
    public const int MAX_AREA_NUM = 1;//副本一共有多少个区域
    public const string InstanceAreaMask_prefix = "InstanceAreaMask_";
    public const string InstanceArea_prefix = "InstanceArea_";
    
    GameObject BoxIcon;
    WorldMapSubPanel_BoxPanel SubPanelBoxPanel;
    
	GameObject BoxPanel;
    GameObject WorldMapContent;

    UIScrollView WatchAreaScrollView; // ui滚动窗口

    public static WorldMapPanel Me;
    /// <summary>
    /// -1 means no centering is pending.
    /// </summary>
    int m_WantShowGroupIndex = -1;

    GameObject m_LockAnimation;

	GameObject BoxFlag = null;

    //  左右方向的按钮
    GameObject Sprite_LeftArrow = null;
    GameObject Sprite_RightArrow = null;

    public WorldMapPanel()
    {
        Me = this;
    }
    
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
		IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
		IsNeedShowPlayerCurrency = true;

        base.OnPanelAttach();

        BoxPanel = CoreUtility.findGameObject(gameObject, "BoxPanel");
        // The box sub-panel component is added at run time to the "BoxPanel" child.
        SubPanelBoxPanel = BoxPanel.AddComponent<WorldMapSubPanel_BoxPanel>();
        
        WorldMapContent = CoreUtility.findGameObject(gameObject, "WorldMapContent");
        // Every change of the centred group goes through OnCenterGroup.
        WorldMapContent.GetComponent<UICenterOnChild>().onCenter += OnCenterGroup;
        
        BoxIcon = CoreUtility.findGameObject(gameObject, "BoxIcon");
        WatchAreaScrollView = CoreUtility.findGameObjectComponent<UIScrollView>(gameObject, "WatchArea");
        
        m_LockAnimation = CoreUtility.findGameObjectX(gameObject, "MoveArrowPanel.LockAnimation");
        
        BoxFlag = CoreUtility.findGameObject(gameObject, "BoxFlag");

        //  左右按钮
        Sprite_LeftArrow = CoreUtility.findGameObjectX(gameObject, "MoveArrowPanel.Sprite_LeftArrow");
        Sprite_RightArrow = CoreUtility.findGameObjectX(gameObject, "MoveArrowPanel.Sprite_RightArrow");

        // The true argument includes inactive children, so grids inside hidden groups are set up
        // too.
        var itemGridAgent = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var i in itemGridAgent)
        {
            UIItemGrid itemGrid = CoreUtility.AttachUniqueComponent<UIItemGrid>(i.gameObject);
            if (null != itemGrid)
            {
                itemGrid.CopyFromAgent();

                //  tip显示方向替换
                itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            }
        }

        //  隐藏宝箱界面
        BoxPanel.SetActive(false);
    }

    protected override void WantShowPanel()
    {
        base.WantShowPanel();

        if (-1 < m_WantShowGroupIndex)
        {
            // Applies a centering request that arrived before the panel object existed.
            CenterOnGroupWithOutSpring(m_WantShowGroupIndex);
        }

        m_WantShowGroupIndex = -1;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnMainPlayerLevelUp, OnMainPlayerLevelUp);

        m_LockAnimation.SetActive(false);
    }

    void OnMainPlayerLevelUp(System.Object arg)
    {
        SetWorldMapInfo();
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if (null == gameObject) return;

		ResetUI();

        SetWorldMapInfo();

        // The onhook panel is shown along with this one unless its state is Onhook_Set.
        if (OnhookPanel.Me.CurOnhookState != OnhookPanel.OnhookState.Onhook_Set)
        {
            OnhookPanel.Me.ShowPanel();
        }
    }

	protected override void FunOnPanelOpened()
	{
		base.FunOnPanelOpened ();

        // 居中
        ShowInstanceGroupMap();
	}

	// 打开界面是做的重置操作
	void ResetUI()			
	{
        BoxPanel.SetActive(false);
		m_BoxGetStatus = null;
	}

	public override void ClosePanel()
	{
		base.ClosePanel ();
	}

    //  更新副本按钮的状态
    void UpdateInstanceButtonInfo(InstanceEntry instanceInfo, Score score, Score score_previous, GameObject Btn)
    {
        // A button is open when it has no prerequisite or the prerequisite has a score. Stars come
        // from this instance's own score.
        UInt16 previous = instanceInfo.Previous;

        // pre is disappear
        bool open = false;
        if (previous == 0)
        {
            open = true;
        }
        else if (score_previous != Score.InstanceScore_None)
        {
            open = true;
            
            //  可点击
            Btn.GetComponent<BoxCollider>().enabled = true;
        }

        GameObject diss = CoreUtility.findGameObject(Btn, "Background_Dis");
        if (diss)
            diss.SetActive(!open);

        GameObject Ok = CoreUtility.findGameObject(Btn, "Background_Ok");
        if (Ok)
            Ok.SetActive(open);

        // SSS gives 3 stars, SS gives 2 and any other score 1. For SS, star_1 and star_2 get
        // "star_m_01" and star_3 gets "star_m_02".
        int starNum = 0;
        if (score == Score.InstanceScore_SSS)
        {
            starNum = 3;
        }
        else if (score == Score.InstanceScore_SS)
        {
            starNum = 2;
        }
        else
        {
            starNum = 1;
        }

        for (int i = 1; i < 4; ++i)
        {
            UISprite UIStar = CoreUtility.findGameObjectComponent<UISprite>(Btn, "star_" + i.ToString());
			// All stars are hidden for an unscored instance or one whose IsHide is nonzero.
			if (score == Score.InstanceScore_None || instanceInfo.IsHide != 0)
            {
                UIStar.gameObject.SetActive(false);
            }
            else
            {
                UIStar.gameObject.SetActive(true);
                if (i > starNum)
                {
                    UIStar.spriteName = "star_m_02";
                }
                else
                {
                    UIStar.spriteName = "star_m_01";
                }
            }
        }
    }

    //  设置副本地图信息
    void SetWorldMapInfo()
    {
        //  player level
        UInt32 PlayerLev = 0;
        EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != entityBase)
        {
            PlayerLev = entityBase.GetValueT<UInt32>("Level", 0);
        }

        //建立副本界面初识化
        List<UInt16> allGroupId = RCD.GetAllInstanceGroupId();
        foreach (var id in allGroupId)
        {
            InstanceGroupEntry groupInfo = RCD.InstanceGroup(id);
            // A missing group row ends the whole refresh, not just this group.
            if(null == groupInfo)
                return ;

            //  根据副本组的索引取得其上层游戏对象
            GameObject groupGo = CoreUtility.findGameObject(gameObject, "DiTu_" + id.ToString());
            if (null != groupGo)
            {
                //  当玩家等级低于副本组的最低等级限制时，副本组隐藏
                if (PlayerLev < groupInfo.Minlev)
                {
                    groupGo.SetActive(false);
                    continue;
                }

                groupGo.SetActive(true);

                //  设定副本组介绍
                GameObject groupTitleGo = CoreUtility.findGameObject(groupGo, "MapRegionTitle");
                UILabel labGroupTitle = groupTitleGo.GetComponent<UILabel>();
                labGroupTitle.text = groupInfo.GroupName;
                
                //副本信息
                InstanceAreaInfo instanceInfo = TSingleton<InstanceAreaInfo>.Me;
                for (int i = 0; i < groupInfo.IncludeIdList.Count; ++i)
                {
                    UInt16 instanceId = (UInt16)groupInfo.IncludeIdList[i];

                    InstanceEntry instanceTableInfo = RCD.InstanceEntry(instanceId);
                    if (null == instanceTableInfo)
                        continue ;

                    //  副本按钮
                    GameObject InstanceBtn = CoreUtility.findGameObject(groupGo, "Instance_" + instanceId.ToString());

                    Score pre_score = Score.InstanceScore_None;
                    if (instanceTableInfo.Previous != 0)
                    {
                        pre_score = instanceInfo.InstanceAreaItem[instanceTableInfo.Previous].score;
                        // If the group's first instance has an unscored prerequisite, the whole
                        // group is hidden even when the level allows it.
                        if (0 == i && Score.InstanceScore_None == pre_score)
                        {
                            groupGo.SetActive(false);
                        }
                    }

                    Score score = instanceInfo.InstanceAreaItem[instanceId].score;
                    UpdateInstanceButtonInfo(instanceTableInfo, score, pre_score, InstanceBtn);
                }

                if (groupInfo.HideBossOpenCondition.Count > 0)
                {
                    // Each pair maps a prerequisite instance (Key) to a hidden boss instance
                    // (Value). The boss button is searched for across the whole panel and shown
                    // only once the prerequisite is scored.
                    foreach (var kvp in groupInfo.HideBossOpenCondition)
                    {
                        InstanceEntry bossInstanceInfo = RCD.InstanceEntry(kvp.Value);
                        if (null == bossInstanceInfo)
                            continue ;

                        //  副本按钮
                        GameObject InstanceBtn = CoreUtility.findGameObject(gameObject, "Instance_" + kvp.Value.ToString());
                        if (null == InstanceBtn)
                            continue;

                        Score pre_score = instanceInfo.InstanceAreaItem[kvp.Key].score;
                        if (Score.InstanceScore_None == pre_score)
                        {
                            InstanceBtn.SetActive(false);
                            continue;
                        }
                        InstanceBtn.SetActive(true);

                        Score score = instanceInfo.InstanceAreaItem[kvp.Value].score;
                        UpdateInstanceButtonInfo(bossInstanceInfo, score, pre_score, InstanceBtn);
                    }
                }
            }
        }
    }

    void OnInstanceBtnClicked(GameObject obj)
    {
        string InstanceName = obj.name;
        UInt16 instanceId = 0;
        // Substring(9) strips "Instance_", so "Instance_1203" gives 1203. If parsing fails, the id
        // stays 0.
        UInt16.TryParse(InstanceName.Trim().Substring(9), out instanceId);
        if (InstanceExplainPanel.Me != null)
        {
            InstanceExplainPanel.Me.SetInstanceExplainPanel(instanceId);
        }
    }

    void OnBoxIconClicked(GameObject obj)
    {
        // The chest panel opens only after the server has sent this group's status.
        if (null == SubPanelBoxPanel || null == m_BoxGetStatus)
            return ;

        BoxPanel.SetActive(true);
    }

    //  设置副本宝箱状态信息
    public void SetInstanceBoxInfo(RepondInstanceBoxGetStatusClientCmd cmd)
    {
        if (null == cmd)
            return ;

        // Each reply replaces the whole status. CurrentBoxId and CurrentWillGetBoxId start at 0
        // here.
        m_BoxGetStatus = new WorldMapBoxGetStatus();

        m_BoxGetStatus.GroupId = (UInt16)cmd.group_id;
        if (cmd.inst_box_id != null)
        {
            m_BoxGetStatus.BoxIdGot.AddRange(cmd.inst_box_id);
        }

        //如果界面没有打开
        if (null == gameObject)
            return;

        SubPanelBoxPanel.CheckSetCurrentBoxInfo();
        SubPanelBoxPanel.SetCurrentBoxInfo();
    }

    //  获得副本宝箱回复消息
    public void SetGetInstanceBoxResult(RepondInstanceBoxClientCmd cmd)
    {
        if (false == cmd.result)
            return ;

        // Claimed ids are recorded without duplicates, even when the reply is for another group.
        if (false == m_BoxGetStatus.BoxIdGot.Contains(cmd.inst_box_id))
        {
            m_BoxGetStatus.BoxIdGot.Add(cmd.inst_box_id);
        }

        // The sub-panel is refreshed only for the group currently stored in the status.
        if (cmd.group_id != m_BoxGetStatus.GroupId)
            return;

        SubPanelBoxPanel.CheckSetCurrentBoxInfo();
        SubPanelBoxPanel.SetGroupBoxInfo(m_BoxGetStatus.GroupId);
        SubPanelBoxPanel.FocusCurrentBoxInfo(false);
    }

    void CloseBoxPanel()
    {
        BoxPanel.SetActive(false);
    }

    public void CenterOnGroupWithOutSpring(int group)
    {
        if (null == gameObject)
        {
            m_WantShowGroupIndex = group;
            return;
        }

        GameObject groupGo = CoreUtility.findGameObject(gameObject, "DiTu_" + group.ToString());
        if (null == groupGo)
            return;

        UICenterOnChild pCenterWatchArea = WorldMapContent.GetComponent<UICenterOnChild>();
        pCenterWatchArea.CenterOnWithOutSpring(groupGo.transform);
    }

    public void CenterOnGroupWithSpring(int group)
    {
        if (null == gameObject)
            return;

        GameObject groupGo = CoreUtility.findGameObject(gameObject, "DiTu_" + group.ToString());
        if (null == groupGo)
            return;

        // Inactive groups, such as those locked by level, cannot be scrolled to.
        if (false == groupGo.activeInHierarchy)
            return;

        UICenterOnChild pCenterWatchArea = WorldMapContent.GetComponent<UICenterOnChild>();
        pCenterWatchArea.CenterOn( groupGo.transform );
    }

    /// <summary>
    /// 世界地图滚动中心变化回调函数
    /// </summary>
    /// <param name="obj"></param>
    void OnCenterGroup(GameObject obj)
    {
        m_LockAnimation.SetActive(false);

        if (null == obj || false == obj.name.Contains("DiTu_"))
            return;

        int group_index = -1;
        // Substring(5) strips "DiTu_", so "DiTu_3" gives 3. A name that does not parse gives 0.
        int.TryParse(obj.name.Substring(5), out group_index);
        if (group_index < 0)
        {
            return;
        }

        //  左右方向的按钮
        Sprite_LeftArrow.SetActive(group_index != 1);
        Sprite_RightArrow.SetActive(group_index != WorldMapContent.transform.childCount);
        
        //  向服务器发请求
        if (null == m_BoxGetStatus || m_BoxGetStatus.GroupId != group_index)
        {
            RequestInstanceBoxGetStatusClientCmd cmd = new RequestInstanceBoxGetStatusClientCmd();
            cmd.group_id = (uint)group_index;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_INSTANCE_BOX_GETSTATUS_C, cmd);
        }

        UInt16 instID = 0;
        // The lock animation appears only when the player's current instance is in the centred
        // group.
        int group = TSingleton<InstanceAreaInfo>.Me.GetCurrentInstanceAndGroup(out instID);
        if (group != group_index)
        {
            return;
        }

        GameObject GoInstance = CoreUtility.findGameObject(obj, "Instance_" + instID.ToString());
        if (null == GoInstance)
            return;

        // It is also skipped while a new-player guide is running.
        if (NewPlayerGuidePanel.Me.m_CurrGuideId == 0)
        {
            // Moved under the current instance's button and reset to its local origin.
            m_LockAnimation.transform.parent = GoInstance.transform;
            CoreUtility.clearLocalTransform(m_LockAnimation.transform);
            m_LockAnimation.SetActive(true);
        }
    }

    void ShowInstanceGroupMap()
    {
        EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        MainPlayerInstanceInfoComponent instInfoComp = EntityManager.Me.GetPlayerComponent<MainPlayerInstanceInfoComponent>();
        
        InstanceAreaInfo instanceInfo = TSingleton<InstanceAreaInfo>.Me;
        UInt16 id = 0;
        
        int group = instanceInfo.GetCurrentInstanceAndGroup(out id);
        
        // On opening, the map jumps without animation to the group of the player's current
        // instance.
        CenterOnGroupWithOutSpring(group);
    }

	public void EnableBoxFlag(bool enable)
	{
		if (null != BoxFlag)
		{
			BoxFlag.SetActive(enable);
		}
	}

	//  滚动至前一个地图
	void MapMoveToLeft()
	{
        UICenterOnChild pCenterWatchArea = WorldMapContent.GetComponent<UICenterOnChild>();
        if (null == pCenterWatchArea)
            return;

        GameObject pGroupGo = pCenterWatchArea.centeredObject;
        if (null == pGroupGo)
            return;

        string groupGoName = pGroupGo.name;
        
        int CurrentGroupID = -1;
        int.TryParse(groupGoName.Substring(5), out CurrentGroupID);

        CurrentGroupID--;
        // Group 1 is the first, so there is nothing to its left.
        if (CurrentGroupID <= 0)
            return;
        
        CenterOnGroupWithSpring(CurrentGroupID);
	}
	
	//  滚动至下一个地图
	void MapMoveToRight()
	{
        UICenterOnChild pCenterWatchArea = WorldMapContent.GetComponent<UICenterOnChild>();
        if (null == pCenterWatchArea)
            return;

        GameObject pGroupGo = pCenterWatchArea.centeredObject;
        if (null == pGroupGo)
            return;

        string groupGoName = pGroupGo.name;
        
        int CurrentGroupID = -1;
        int.TryParse(groupGoName.Substring(5), out CurrentGroupID);
        
        CurrentGroupID++;
        // Stops after the last group. Moving right is also refused below the next group's Minlev,
        // with a red system chat message built from the localized "Instance_LevelLimit" text and
        // that level.
        if (CurrentGroupID > WorldMapContent.transform.childCount)
            return;

        InstanceGroupEntry nextGroupInfo = RCD.InstanceGroup((ushort)CurrentGroupID);

        UInt32 PlayerLev = 0;
        EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != entityBase)
        {
            PlayerLev = entityBase.GetValueT<UInt32>("Level", 0);
        }

        if (null == nextGroupInfo)
            return;

        if (PlayerLev < nextGroupInfo.Minlev)
        {
            string msg = Localization.Get("Instance_LevelLimit");
            msg = String.Format(msg, nextGroupInfo.Minlev);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage(ColorStringUtil.Red + msg);
            return;
        }

        CenterOnGroupWithSpring(CurrentGroupID);
	}
}
