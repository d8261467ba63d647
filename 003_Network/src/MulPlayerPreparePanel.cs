/*
 * Runs the pre-instance screen, which switches between an instance list and a team room (house)
 * view. CurrentHouse holds the room the player is in: OnRepondInstHouseInfo sets it and shows the
 * room view, either directly or, when the panel is not loaded, through m_WantShowPanelType, which
 * WantShowPanel reads. Closing while in a room outside rest areas asks the server to leave the
 * room (the leader after confirmation) and falls back to the list view instead of closing.
 * Remaining instance counts arrive through a registered network handler and are stored even while
 * the panel is unloaded; login clears both the room and the counts.
 */
using Protocol;
using UnityEngine;

public class MulPlayerPreparePanel : PanelBase
{
    enum WantShowPanelType
    {
        InstanceList_Default = 0,
        InstanceTeam = 1,
    }
	public static MulPlayerPreparePanel Me;

    /// <summary>
    /// Read in WantShowPanel to pick the sub panel when the panel is shown before it is loaded.
    /// </summary>
    private MulPlayerPreparePanel.WantShowPanelType m_WantShowPanelType = MulPlayerPreparePanel.WantShowPanelType.InstanceList_Default;
    private GameObject m_SubPanel_InstanceList;
    private GameObject m_SubPanel_InstanceTeam;
    private MulPreSubPanel_InstanceList SubPanelInstanceList;
    private MulPreSubPanel_InstanceTeam SubPanelInstanceTeam;
    /// <summary>
    /// Null when the player is not in a room; several close paths test it to decide whether leaving
    /// needs a server request.
    /// </summary>
    public InstanceHouseInfo CurrentHouse;
    public RetTeamInstanceLeftCountClientCmd TeamInstanceLeftCount
    {
        get { return m_RetTeamInstanceLeftCountClientCmd; }
    }
    /// <summary>
    /// Replaced at login and filled in place by ReadStruct, so TeamInstanceLeftCount returns the
    /// latest counts.
    /// </summary>
    private RetTeamInstanceLeftCountClientCmd m_RetTeamInstanceLeftCountClientCmd = new RetTeamInstanceLeftCountClientCmd();

    public MulPlayerPreparePanel()
    {
        Me = this;
        // Registered in the constructor, so counts are received even before the panel is attached.
        Network.Message.RegisterCommandHandler(OnRetTeamInstanceLeftCountClientCmd, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.RET_TEAM_INSTANCE_LEFT_COUNT_CLIENT_S);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.LoginHandler_Enter, OnLoginHandlerEnter);
    }

    private void OnLoginHandlerEnter(object arg)
    {
        CurrentHouse = null;
        m_RetTeamInstanceLeftCountClientCmd = new RetTeamInstanceLeftCountClientCmd();
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = true;
        IsNeedShowPanelEffect = true;
        base.OnPanelAttach();

        m_SubPanel_InstanceList = CoreUtility.findGameObject(gameObject, "SubPanel_InstanceList");
        SubPanelInstanceList = m_SubPanel_InstanceList.AddComponent<MulPreSubPanel_InstanceList>();
        SubPanelInstanceList.Parent = this;
        m_SubPanel_InstanceTeam = CoreUtility.findGameObject(gameObject, "SubPanel_InstanceTeam");
        SubPanelInstanceTeam = m_SubPanel_InstanceTeam.AddComponent<MulPreSubPanel_InstanceTeam>();
        SubPanelInstanceTeam.Parent = this;

        UIItemGridAgent[] componentsInChildren = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent ugrid_agent in componentsInChildren)
        {
            UIItemGrid uig = CoreUtility.AttachUniqueComponent<UIItemGrid>(ugrid_agent.gameObject);
            uig.CopyFromAgent();
            uig.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        }
    }

    protected override void WantShowPanel()
    {
        // Picks the sub panel from m_WantShowPanelType and passes the current house to the team
        // view.
        base.ShowPanel();
        if (MulPlayerPreparePanel.WantShowPanelType.InstanceTeam == m_WantShowPanelType)
        {
            m_SubPanel_InstanceList.SetActive(false);
            m_SubPanel_InstanceTeam.SetActive(true);
            SubPanelInstanceTeam.SetCurHouseInfo(CurrentHouse);
        }
        else
        {
            m_SubPanel_InstanceTeam.SetActive(false);
            m_SubPanel_InstanceList.SetActive(true);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Every enable starts on the list view.
        m_SubPanel_InstanceTeam.SetActive(false);
        m_SubPanel_InstanceList.SetActive(true);
    }

    protected override void FunOnPanelOpened()
    {
        base.FunOnPanelOpened();
        // Recentering applies only when the list view is the one shown.
        if (m_SubPanel_InstanceList.activeInHierarchy)
        {
            SubPanelInstanceList.RecenterFirst();
        }
    }

    public override void ClosePanel()
    {
        // Not loaded: resets the room and the wanted view, then closes.
        if (null == gameObject)
        {
            CurrentHouse = null;
            m_WantShowPanelType = WantShowPanelType.InstanceList_Default;
            base.ClosePanel();
            return;
        }

        if (null == CurrentHouse)
        {
            base.ClosePanel();
            return;
        }
            
        // In a rest map field, the room is dropped locally and no quit request is sent.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            CurrentHouse = null;
            base.ClosePanel();
            return;
        }

        ulong player_id = EntityManager.Me.GetPlayerId();
        uint entity_id = EntityUtil.GetEntityId(player_id);

        // A member leaves at once; the panel stays open and returns to the list view instead of
        // closing.
        if (entity_id != CurrentHouse.LeaderId)
        {
            RequstQuitInstHouseClientCmd cmd = default(RequstQuitInstHouseClientCmd);
            cmd.house_id = CurrentHouse.id;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_QUIT_INST_HOUSE_CLIENT_C, cmd);
            m_SubPanel_InstanceTeam.SetActive(false);
            m_SubPanel_InstanceList.SetActive(true);
            CurrentHouse = null;
        }
        else
        {
            // The leader must confirm before the room is released.
            PanelBase.ShowMessageBox("", Localization.Get("MulPlayerPreparePanel_IsConfirmReleaeTeam"), delegate
            {
                // The callback runs later, and CurrentHouse may have been cleared by then, for
                // example by CloseCurInstanceHouse.
                if (null == CurrentHouse)
                {
                    return;
                }
                RequstQuitInstHouseClientCmd cmd2 = default(RequstQuitInstHouseClientCmd);
                cmd2.house_id = CurrentHouse.id;
                Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.REQUEST_QUIT_INST_HOUSE_CLIENT_C, cmd2);
                m_SubPanel_InstanceTeam.SetActive(false);
                m_SubPanel_InstanceList.SetActive(true);
                CurrentHouse = null;
                SubPanelInstanceTeam.SetCurHouseInfo(null);
            }, null);
        }
    }

    /// <summary>
    /// A null info is ignored and leaves CurrentHouse unchanged.
    /// </summary>
    public void OnRepondInstHouseInfo(InstanceHouseInfo info)
    {
        if (null == info)
        {
            return;
        }

        CurrentHouse = info;
        if (null == gameObject)
        {
            // The panel is not loaded yet, so the team view is chosen through WantShowPanel once
            // it shows.
            m_WantShowPanelType = MulPlayerPreparePanel.WantShowPanelType.InstanceTeam;
            ShowPanel();
        }
        else
        {
            m_SubPanel_InstanceList.SetActive(false);
            m_SubPanel_InstanceTeam.SetActive(true);
            SubPanelInstanceTeam.SetCurHouseInfo(info);
        }
    }

    public void CloseCurInstanceHouse()
    {
        // Tells listeners to interrupt auto matching, passing false as the argument.
        UtilGlobalEvent._TriggerEvent(GlobalEvent.OnInterruptAutoMatch, false);
        CurrentHouse = null;

        if (null == gameObject)
        {
            return;
        }
        m_SubPanel_InstanceTeam.SetActive(false);
        m_SubPanel_InstanceList.SetActive(true);
    }

    public void DeleteCurHouseMemeber(uint player_id)
    {
        if ( null == CurrentHouse)
        {
            return;
        }
        // Every slot holding this id is set to 0, not just the first one.
        for (int i = 0; i < Protocol.Constants.MAX_TEAM_MEM_COUNT; ++i)
        {
            if (player_id == CurrentHouse.player_id[i])
            {
                CurrentHouse.player_id[i] = 0;
            }
        }
        if (null == gameObject)
        {
            return;
        }
        SubPanelInstanceTeam.SetCurHouseInfo(CurrentHouse);
    }

    public void AddChatMessage(string sayName, string strMessage)
    {
        SubPanelInstanceTeam.AddChatMessage(sayName, strMessage);
    }

    private void OnRetTeamInstanceLeftCountClientCmd(Network.Message msg)
    {
        // The struct is read before the gameObject check, so counts are kept even when nothing is
        // refreshed.
        msg.ReadStruct<RetTeamInstanceLeftCountClientCmd>(ref m_RetTeamInstanceLeftCountClientCmd);

        if (null == gameObject)
        {
            return;
        }

        if (SubPanelInstanceList.visible)
        {
            SubPanelInstanceList.OnRetTeamInstanceLeftCountClientCmd();
        }

        // The queue panel is refreshed too when it exists.
        if (QueuePanel.Me)
        {
            QueuePanel.Me.RefreshMulInstanceLeftCount();
        }
    }
}
