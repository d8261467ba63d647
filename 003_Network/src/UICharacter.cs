/*
 * Character window with two tabs, property and package, both served by one role sub-panel found
 * under "RoleSubPanel". Each show method first stores the wanted tab in currentTab. If the panel's
 * GameObject does not exist yet, only base.ShowPanel is called, and WantShowPanel later applies
 * the stored tab. If it exists, ShowCharacterPanelTab applies the tab at once. Showing the
 * property tab also refreshes guild data: it sends a member request, or labels the job as none.
 * TempRoleProperty is a plain holder of role stat values.
 */
using System;
using UnityEngine;


public class TempRoleProperty
{
    public uint hp_max = 0;
    public uint attack = 0;
    public UInt16 crit = 0;
    public UInt16 resist = 0;
    public UInt16 vampire = 0;
    public UInt16 anti = 0;
}

public class CharacterPanel : PanelBase
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed panel.
    /// </summary>
    public static CharacterPanel Me;

    public CharacterPanel()
    {
        Me = this;
    }

	private GameObject m_RoleSubPanel;
	public SubPanelCharacter_Role SubPanelRole;

	/// <summary>
	/// Throws NullReferenceException if read before OnPanelAttach has created SubPanelRole.
	/// </summary>
	internal UIItemPackageContainerPackage ItemPackage { get { return SubPanelRole.ItemPackage; } }

    #region 界面初始化

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;

        //父类的初始化
        base.OnPanelAttach();

		m_RoleSubPanel = CoreUtility.findGameObject(gameObject, "RoleSubPanel");

		// The sub-panel is created here, so any tab switch before attach would dereference a null
		// SubPanelRole.
		SubPanelRole = m_RoleSubPanel.AddComponent<SubPanelCharacter_Role>();
	}


    protected override void WantShowPanel()
    {
        base.ShowPanel();
        ShowCharacterPanelTab();

        return;
    }

	public enum ShowPanelTab
	{
		CharacterProperty = 0,
        CharacterPackage = 1,
	}
	private CharacterPanel.ShowPanelTab currentTab;

    /// <summary>
    /// ShowPanel and ShowPackagePanel switch tabs only while the panel is hidden; when it is
    /// already visible they do nothing. ShowCharacterPanelByType, by contrast, always reapplies the
    /// tab.
    /// </summary>
    public override void ShowPanel()
    {
        if (null == gameObject)
        {
            currentTab = ShowPanelTab.CharacterProperty;
            base.ShowPanel();
            return;
        }
        if (visible == false)
        {
            base.ShowPanel();
			currentTab = ShowPanelTab.CharacterProperty;
            ShowCharacterPanelTab();
        }
    }

    public void ShowPackagePanel()
    {
        if (null == gameObject)
        {
            currentTab = ShowPanelTab.CharacterPackage;
            base.ShowPanel();
            return;
        }
        if (visible == false)
        {
            base.ShowPanel();
            currentTab = ShowPanelTab.CharacterPackage;
            ShowCharacterPanelTab();
        }
    }

    public void ShowRolePackage()
    {
        ShowCharacterPanelByType(ShowPanelTab.CharacterPackage);
    }

	public void ShowCharacterPanelByType(ShowPanelTab tab)
	{
		if (null == gameObject)
		{
			currentTab = tab;
			base.ShowPanel();
			return;
		}
		
		if (visible == false)
        {
            base.ShowPanel();
        }

		currentTab = tab;
		ShowCharacterPanelTab();
	}

    public override void ShowPanelSubPage(int subPage)
    {
        base.ShowPanelSubPage(subPage);

		// The sub-page number is cast straight to the tab: 0 gives property, 1 gives package. Any
		// other value hits the default case, which shows nothing new.
		ShowCharacterPanelByType((CharacterPanel.ShowPanelTab)subPage);
	}

	private void ShowCharacterPanelTab()
	{
		switch (currentTab)
		{
			case ShowPanelTab.CharacterProperty:
				m_RoleSubPanel.SetActive(true);
				SubPanelRole.ShowRoleProperty();
				// Guild data is requested every time the property tab is shown.
				RequestGuildInfo();
				break;
			case ShowPanelTab.CharacterPackage:
				m_RoleSubPanel.SetActive(true);
				SubPanelRole.ShowRolePackage();
				break;
			default:
				break;
		}
	}
	
	private	void	RequestGuildInfo()
	{
		// With guild info present, it asks the server for member data for the player's entity id.
		// Without it, it writes the localized "no job" text into Job_text.
		if ( TSingleton<GuildManager>.Me.m_MyGuildInfo != null )
		{
			RequestGuildMemberClientCmd cmd = new RequestGuildMemberClientCmd();
			cmd.pid = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
			Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.REQUEST_GUILD_MEMBER_CLIENTCMD_C, cmd);
		}
		else
		{
			if (null != gameObject)
				UIControlUtil.SetLabelText(gameObject, "Job_text", Localization.Get(GuildMemberJob.GuildMembeJob_None.ToString()));
		}
	}
	
	public	void	SetMyGuildInfo(string job)
	{
		// Calls that arrive before the panel's GameObject exists are dropped, not stored.
		if (null == gameObject)
			return;
		UIControlUtil.SetLabelText(gameObject, "Job_text", job);
	}
    #endregion
    #region 界面展示
	public void ShowRolePropertyChange()
	{
		if (null == gameObject)
			return;
		
		SubPanelRole.ShowRolePropertyChange();
	}

    #endregion

    #region 界面请求服务器数据
    private void OnGuildRankListBtnClick()
    {
        RankListPanel.Me.WantToShowPanel(RANKINGTYPE.RankingType_Power);
    }
    #endregion
	
}
