/*
 * Drives a ranking screen with a player tab and a guild tab, each holding several ranking
 * sub-panels. WantToShowPanel sends one request per ranking type, and every reply reaches
 * OnRetRankData. There the player's own rank is recorded and labelled, and the listed entries are
 * appended to that type's list and handed to the matching sub-panel. Replies that arrive before
 * the panel's object is loaded wait in m_cacheRetRanking, one per type, and WantShowPanel replays
 * them. OnDisable empties all lists and rank records, so each opening starts from fresh replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> 排行榜界面。 </summary>
public class RankListPanel : PanelBase
{
    public static RankListPanel Me = null;
    
    public static string[] SpriteHead0 =
    {"", "head_warrior_03", "head_mage_03"};
	
	/// <summary>
	/// Each list accumulates the entries of every reply of its type; only RemoveRankData empties
	/// them.
	/// </summary>
	private List<RankingCache> m_LevelData = new List<RankingCache>();
	private List<RankingCache> m_PowerData = new List<RankingCache>();
	private List<RankingCache> m_CompeteData = new List<RankingCache>();
    private List<RankingCache> m_TowerData = new List<RankingCache>();
	private List<RankingCache> m_GuildLevelData = new List<RankingCache>();
	private List<RankingCache> m_GuildAllDmgData = new List<RankingCache>();
	private List<RankingCache> m_GuildMoneyData = new List<RankingCache>();
	private List<RankingCache> m_GuildAllmemberData = new List<RankingCache>();
	
	/// <summary>
	/// Holds one record per ranking type, created on that type's first reply. Each record keeps the
	/// own rank, the own entry and the data and button objects they are shown on.
	/// </summary>
	private Dictionary<RANKINGTYPE,MyRankingCache> m_MyRankData = new Dictionary<RANKINGTYPE,MyRankingCache>();
	/// <summary>
	/// Holds replies received while gameObject is null; OnRetRankData keeps only the newest reply
	/// per type.
	/// </summary>
	private List<RetRankingClientCmd> m_cacheRetRanking = new List<RetRankingClientCmd>();
	
	/// <summary>
	/// These are assigned only in OnPanelAttach, so they stay null until the panel's object is
	/// loaded.
	/// </summary>
	public RankListSubPanel_GuildDamage   GuildDamage;
	public RankListSubPanel_GuildLevel    GuildLevel;
	public RankListSubPanel_GuildMemberDamage   GuildMemberDamage;
	public RankListSubPanel_GuildMoney    GuildMoney;
	public RankListSubPanel_PlayerCompete PlayerCompete;
	public RankListSubPanel_PlayerLevel   PlayerLevel;
	public RankListSubPanel_PlayerPower   PlayerPower;
    public RankListSubPanel_PlayerTower   PlayerTower;

    #region Objects
    private GameObject m_GuildDamageObj;
	private GameObject m_GuildLevelObj;
	private GameObject m_GuildMemberDamageObj;
	private GameObject m_GuildMoneyObj;
	private GameObject m_PlayerCompeteObj;
	private GameObject m_PlayerLevelObj;
	private GameObject m_PlayerPowerObj;
    private GameObject m_PlayerTowerObj;
	
	private GameObject m_PlayerDataObj;
	private GameObject m_GuildDataObj;
	private GameObject m_GuildInsPlayerDataObj;
	private GameObject m_GuildInsGuildDataObj;
	private GameObject m_PlayerButtonObj;
	private GameObject m_GuildButtonObj;
    #endregion
	
	/// <summary>
	/// m_WantToShowRank is the type asked for in WantToShowPanel, and m_CurShowRank is the type
	/// actually displayed, which ShowPanel uses to pick the tab. OnDisable returns both to
	/// RankingType_None.
	/// </summary>
	private RANKINGTYPE m_WantToShowRank;
	private RANKINGTYPE m_CurShowRank;

	public RankListPanel()
	{
		Me = this;
	}
	
	protected override void OnPanelAttach()
	{
		IsNeedAdjustPanelDepth = true;
		IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        
        base.OnPanelAttach();
        
        m_PlayerButtonObj = CoreUtility.findGameObjectX(gameObject, "Common.Playerbutton");
        m_GuildButtonObj = CoreUtility.findGameObjectX(gameObject, "Common.Guildbutton");
        
        m_PlayerDataObj = CoreUtility.findGameObjectX(gameObject, "Common.PlayerData");
        m_GuildDataObj = CoreUtility.findGameObjectX(gameObject, "Common.GuildData");
        m_GuildInsPlayerDataObj = CoreUtility.findGameObjectX(gameObject, "Common.GuildInsPlayerData");
        m_GuildInsGuildDataObj = CoreUtility.findGameObjectX(gameObject, "Common.GuildInsGuildData");

        // Each sub-panel component is added at runtime to its named child and given this panel as
        // Parent.
        m_GuildDamageObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_GuildDamage");
        GuildDamage = m_GuildDamageObj.AddComponent<RankListSubPanel_GuildDamage>(); GuildDamage.Parent = this;
        m_GuildLevelObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_GuildLevel");
        GuildLevel = m_GuildLevelObj.AddComponent<RankListSubPanel_GuildLevel>();  GuildLevel.Parent = this;
        m_GuildMemberDamageObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_GuildMemberDamage");
        GuildMemberDamage = m_GuildMemberDamageObj.AddComponent<RankListSubPanel_GuildMemberDamage>();  GuildMemberDamage.Parent = this;
        m_GuildMoneyObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_GuildMoney");
        GuildMoney = m_GuildMoneyObj.AddComponent<RankListSubPanel_GuildMoney>();  GuildMoney.Parent = this;
        m_PlayerCompeteObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_PlayerCompete");
        PlayerCompete = m_PlayerCompeteObj.AddComponent<RankListSubPanel_PlayerCompete>();  PlayerCompete.Parent = this;
        m_PlayerLevelObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_PlayerLevel");
        PlayerLevel = m_PlayerLevelObj.AddComponent<RankListSubPanel_PlayerLevel>();  PlayerLevel.Parent = this;
        m_PlayerPowerObj = CoreUtility.findGameObject(gameObject,"RankListSubPanel_PlayerPower");
        PlayerPower = m_PlayerPowerObj.AddComponent<RankListSubPanel_PlayerPower>();  PlayerPower.Parent = this;
        m_PlayerTowerObj = CoreUtility.findGameObject(gameObject, "RankListSubPanel_PlayerTower");
        PlayerTower = m_PlayerTowerObj.AddComponent<RankListSubPanel_PlayerTower>(); PlayerTower.Parent = this;
	}
    
	protected override void WantShowPanel()
	{
        base.WantShowPanel();
		
		// gameObject exists by now, so each cached reply takes OnRetRankData's normal path instead
		// of being cached again; the cache is cleared afterwards.
		if(m_cacheRetRanking.Count > 0)
		{
			foreach(RetRankingClientCmd info in m_cacheRetRanking)
			{
				OnRetRankData(info);
			}
		}
		
		m_cacheRetRanking.Clear();
	}
	
	public override void ShowPanel()
	{
		base.ShowPanel();
		
		// Before loading only the base show runs; the tab and labels are set on a later call, such
		// as the one from ShowRankList.
		if(null == gameObject)
		{
			return;
		}

        // Types whose numeric value lies from RankingType_GuildLevel to RankingType_GuildPerson
        // select the guild tab Button_1. Anything else, including RankingType_None, selects the
        // player tab Button_0.
        if ((int)m_CurShowRank >= (int)RANKINGTYPE.RankingType_GuildLevel
            && (int)m_CurShowRank <= (int)RANKINGTYPE.RankingType_GuildPerson)
        {
            CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_1").value = true;
            m_PlayerButtonObj.SetActive(false);
            m_GuildButtonObj.SetActive(true);
        }
        else
        {
            CoreUtility.findGameObjectComponent<UIToggle>(gameObject, "Button_0").value = true;
            m_PlayerButtonObj.SetActive(true);
            m_GuildButtonObj.SetActive(false);
        }
		
		string PlayerName = "";
		string GuildName = TSingleton<GuildManager>.Me.MyGuildName;
		
		// Without a main player component, both player name labels are set to an empty string.
		MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if(null != mainPlayer)
		{
			PlayerName = mainPlayer.GetValueT<string>("EntityName","");
		}
		UIControlUtil.SetLabelText(m_PlayerDataObj,"Name",PlayerName);
		UIControlUtil.SetLabelText(m_GuildInsPlayerDataObj,"Name",PlayerName);
		
		// A player without a guild sees the localized NotHas text in both guild name labels.
		if(string.IsNullOrEmpty(GuildName))
		{
			UIControlUtil.SetLabelText(m_GuildDataObj,"Name",Localization.Get("NotHas"));
			UIControlUtil.SetLabelText(m_GuildInsGuildDataObj,"Name",Localization.Get("NotHas"));
		}
		else
		{
			UIControlUtil.SetLabelText(m_GuildDataObj,"Name",GuildName);
			UIControlUtil.SetLabelText(m_GuildInsGuildDataObj,"Name",GuildName);
		}
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		// Resetting both types and clearing every list makes the next opening wait for fresh
		// replies instead of appending to old entries.
		m_WantToShowRank = RANKINGTYPE.RankingType_None;
		m_CurShowRank = RANKINGTYPE.RankingType_None;
		
		RemoveRankData();
		CloseAllRankPanel();
	}

	public void WantToShowPanel(RANKINGTYPE type)
	{
		// An already visible panel is only raised; no requests are sent, so its lists are not
		// refilled.
		if (visible)
		{
			BringMeToTop();
			return;
		}
		
		// Replies can arrive before loading finishes; OnRetRankData caches them until then.
		if(null == gameObject)
		{
            RequestLoadPanelResource();
		}
		
		m_WantToShowRank = type;
		
		// Every request asks for ranks 1 to 100. The same command object is sent eight times, with
		// only its type changed, once for each ranking type the sub-panels show.
		GetRankingClientCmd cmd = new GetRankingClientCmd();
		cmd.min = 1;
		cmd.max = 100;
		
		cmd.type = (uint)RANKINGTYPE.RankingType_Arena;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_DragonTowerMaxLevel;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_Power;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_GuildLevel;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_GuildMoney;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_GuildGuild;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_GuildPerson;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
		cmd.type = (uint)RANKINGTYPE.RankingType_Level;
		Network.Message.SendCommand(ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.GET_RANKING_CLIENTCMD_C, cmd);
	}
	
	/// <summary>
	/// Deactivates every sub-panel root and all four own-data objects before ShowRankList switches
	/// lists.
	/// </summary>
	private void HideAll()
	{
		m_GuildDamageObj.SetActive(false);
		m_GuildLevelObj.SetActive(false);
		m_GuildMemberDamageObj.SetActive(false);
		m_GuildMoneyObj.SetActive(false);
		m_PlayerCompeteObj.SetActive(false);
		m_PlayerLevelObj.SetActive(false);
		m_PlayerPowerObj.SetActive(false);
        m_PlayerTowerObj.SetActive(false);
		
		m_PlayerDataObj.SetActive(false);
		m_GuildDataObj.SetActive(false);
		m_GuildInsPlayerDataObj.SetActive(false);
		m_GuildInsGuildDataObj.SetActive(false);
	}
	
	/// <summary>
	/// Passing true includes inactive children, so the buttons of both rows, including the hidden
	/// row, return to the button_03 sprite and the gray label color.
	/// </summary>
	private void ResetAllButton()
	{
		UISprite[] mSprites = m_PlayerButtonObj.GetComponentsInChildren<UISprite>(true);
		for(int i = 0,imax = mSprites.Length;i < imax;++ i)
		{
			mSprites[i].spriteName = "button_03";
		}
		
		UISprite[] gSprites = m_GuildButtonObj.GetComponentsInChildren<UISprite>(true);
		for(int i = 0,imax = gSprites.Length;i < imax;++ i)
		{
			gSprites[i].spriteName = "button_03";
		}
		
		UILabel[] mLabels =  m_PlayerButtonObj.GetComponentsInChildren<UILabel>(true);
		for(int i = 0,imax = mLabels.Length;i < imax;++ i)
		{
			mLabels[i].color = NGUIText.ParseColor("[4C4C4C]",1);
		}
		UILabel[] gLabels =  m_GuildButtonObj.GetComponentsInChildren<UILabel>(true);
		for(int i = 0,imax = gLabels.Length;i < imax;++ i)
		{
			gLabels[i].color = NGUIText.ParseColor("[4C4C4C]",1);
		}
	}
	
	/// <summary>
	/// Empties the reply cache, every entry list and every own-rank record; OnDisable calls this.
	/// </summary>
	private void RemoveRankData()
	{
		m_cacheRetRanking.Clear();
		m_LevelData.Clear();
		m_PowerData.Clear();
		m_CompeteData.Clear();
		m_TowerData.Clear();
		m_GuildLevelData.Clear();
		m_GuildAllDmgData.Clear();
		m_GuildMoneyData.Clear();
		m_GuildAllmemberData.Clear();
		m_MyRankData.Clear();
	}
	
	private void CloseAllRankPanel()
	{
		// The sub-panel fields are assigned only in OnPanelAttach, so before loading there is
		// nothing to close.
		if(null == gameObject)
		{
			return;
		}
		GuildDamage.CloseRankPanel();
		GuildLevel.CloseRankPanel();
		GuildMemberDamage.CloseRankPanel();
		GuildMoney.CloseRankPanel();
		PlayerCompete.CloseRankPanel();
		PlayerLevel.CloseRankPanel();
		PlayerPower.CloseRankPanel();
        PlayerTower.CloseRankPanel();
	}
	
	private void ShowRankList(RANKINGTYPE type)
	{
		HideAll();
		ResetAllButton();
		CloseAllRankPanel();
		
		// m_CurShowRank must be set before ShowPanel, because ShowPanel picks the active tab and
		// button row from it.
		m_CurShowRank = type;
		ShowPanel();
		
		// Types outside the eight handled cases, such as RankingType_None, leave every sub-panel
		// closed.
		switch(type)
		{
		case RANKINGTYPE.RankingType_Level:
			PlayerLevel.ShowRankPanel();
			break;
		case RANKINGTYPE.RankingType_Power:
			PlayerPower.ShowRankPanel();
			break;
		case RANKINGTYPE.RankingType_Arena:
			PlayerCompete.ShowRankPanel();
			break;
        case RANKINGTYPE.RankingType_DragonTowerMaxLevel:
            PlayerTower.ShowRankPanel();
	        break;
        case RANKINGTYPE.RankingType_GuildLevel:
			GuildLevel.ShowRankPanel();
			break;
		case RANKINGTYPE.RankingType_GuildMoney:
			GuildMoney.ShowRankPanel();
			break;
		case RANKINGTYPE.RankingType_GuildGuild:
			GuildDamage.ShowRankPanel();
			break;
		case RANKINGTYPE.RankingType_GuildPerson:
			GuildMemberDamage.ShowRankPanel();
			break;
		default:
			break;
		}
	}
	
	private void CheckShowPersionalRankPanel()
	{
		// Before loading, the cache is checked instead of the lists. Both a RankingType_GuildLevel
		// reply and a RankingType_Power reply must be waiting before ShowPanel is called.
		if (null == gameObject)
		{
			if (m_cacheRetRanking.FindIndex((RetRankingClientCmd cmd) => {return cmd.type == (uint)RANKINGTYPE.RankingType_GuildLevel;}) < 0)
			{
				return;
			}
			if (m_cacheRetRanking.FindIndex((RetRankingClientCmd cmd) => {return cmd.type == (uint)RANKINGTYPE.RankingType_Power;}) < 0)
			{
				return;
			}
			ShowPanel();
			return;
		}
		
		// Once loaded, the requested list opens only after the level and power lists each hold at
		// least one entry. Whichever of those two replies arrives last triggers ShowRankList.
		if (m_LevelData.Count <= 0)
		{
			return;
		}
		
		if (m_PowerData.Count <= 0)
		{
			return;
		}
		
		ShowRankList(m_WantToShowRank);
	}
	
	public void OnRetRankData(RetRankingClientCmd cmd)
	{
		if(null == cmd)
		{
			return;
		}
		
		// Without a loaded object, the reply replaces any earlier cached reply of the same type,
		// so the cache holds at most one reply per type.
		if (null == gameObject)
		{
			m_cacheRetRanking.RemoveAll((RetRankingClientCmd cmd1) => {return cmd1.type == cmd.type;});
			m_cacheRetRanking.Add(cmd);
			
			CheckShowPersionalRankPanel();
			return;
		}
		
		RANKINGTYPE type = (RANKINGTYPE)cmd.type;
		switch(type)
		{
		case RANKINGTYPE.RankingType_Level:
		{
			// The own-rank record is created once per type and reused by later replies; its button
			// is looked up by name under the player button row.
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_Level,out myRankData);
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_PlayerDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_PlayerButtonObj,"LevelButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_Level,myRankData);
			}
			
			// A rank of 0 means the player has no place in this ranking, so the record is cleared
			// and the label shows NotHas. Otherwise my_rank_cache supplies the value; for example,
			// a value of 35 shows Lv35.
			if(cmd.rank != 0)
			{
				myRankData.rank = cmd.rank;
				myRankData.myData = cmd.my_rank_cache;
				UIControlUtil.SetLabelText(m_PlayerDataObj,"Level","Lv" + myRankData.myData.value.ToString());
			}
			else
			{
				myRankData.rank = 0;
				myRankData.myData = null;
				UIControlUtil.SetLabelText(m_PlayerDataObj,"Level",Localization.Get("NotHas"));
			}
			
			// Entries are appended, not replaced: a second reply of the same type while loaded
			// adds its entries after the first.
			if(cmd.num != 0 && cmd.data != null)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_LevelData.Add(info);
				}
			}

			// The sub-panel receives the whole accumulated list. Only the four player rankings
			// call CheckShowPersionalRankPanel; the guild cases below do not.
			PlayerLevel.SetMyRankData(m_LevelData,myRankData);
			CheckShowPersionalRankPanel();
			break;
		}
		case RANKINGTYPE.RankingType_Power:
		{
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_Power,out myRankData);
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_PlayerDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_PlayerButtonObj,"PowerButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_Power,myRankData);
			}
			
			if(cmd.rank != 0)
			{
				myRankData.rank = cmd.rank;
				myRankData.myData = cmd.my_rank_cache;
				UIControlUtil.SetLabelText(m_PlayerDataObj,"Power", Localization.Get("Text_CombatPower") + " " + myRankData.myData.value.ToString());
			}
			else
			{
				myRankData.rank = 0;
				myRankData.myData = null;
				UIControlUtil.SetLabelText(m_PlayerDataObj,"Power",Localization.Get("NotHas"));
			}
			
			if(cmd.num != 0 && cmd.data != null)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_PowerData.Add(info);
				}
			}
			PlayerPower.SetMyRankData(m_PowerData,myRankData);
			CheckShowPersionalRankPanel();
			break;
		}
		case RANKINGTYPE.RankingType_Arena:
		{
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_Arena,out myRankData);
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_PlayerDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_PlayerButtonObj,"CompeteButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_Arena,myRankData);
			}
			
			if(cmd.rank != 0)
			{
				myRankData.rank = cmd.rank;
				myRankData.myData = cmd.my_rank_cache;
				UIControlUtil.SetLabelText(m_PlayerDataObj,"Compete", Localization.Get("ArenaPanel_ArenaScore") + " " + myRankData.myData.value.ToString());
			}
			else
			{
				myRankData.rank = 0;
				myRankData.myData = null;
				UIControlUtil.SetLabelText(m_PlayerDataObj,"Compete",Localization.Get("NotHas"));
			}
			
			if(cmd.num != 0 && cmd.data != null)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_CompeteData.Add(info);
				}
			}
			PlayerCompete.SetMyRankData(m_CompeteData,myRankData);
			CheckShowPersionalRankPanel();
	        break;
		}
        case RANKINGTYPE.RankingType_DragonTowerMaxLevel:
        {
            MyRankingCache myRankData = null;
            m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_DragonTowerMaxLevel, out myRankData);
            if (null == myRankData)
            {
                myRankData = new MyRankingCache();
                myRankData.dataObj = m_PlayerDataObj;
                myRankData.buttonObj = CoreUtility.findGameObject(m_PlayerButtonObj, "TowerButton");
                m_MyRankData.Add(RANKINGTYPE.RankingType_DragonTowerMaxLevel, myRankData);
            }

            if (cmd.rank != 0)
            {
                myRankData.rank = cmd.rank;
                myRankData.myData = cmd.my_rank_cache;
                UIControlUtil.SetLabelText(m_PlayerDataObj, "Tower", Localization.Get("Rank_TowerLevel") + " " + myRankData.myData.value.ToString());
            }
            else
            {
                myRankData.rank = 0;
                myRankData.myData = null;
                UIControlUtil.SetLabelText(m_PlayerDataObj, "Tower", Localization.Get("NotHas"));
            }

            if (cmd.num != 0 && cmd.data != null)
            {
                foreach (RankingCache info in cmd.data)
                {
                    m_TowerData.Add(info);
                }
            }
            PlayerTower.SetMyRankData(m_TowerData, myRankData);
            CheckShowPersionalRankPanel();
            break;
        }
        // Guild records use the guild data objects and the buttons under the guild button row.
        case RANKINGTYPE.RankingType_GuildLevel:
		{
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_GuildLevel,out myRankData);
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_GuildDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_GuildButtonObj,"GuildLevelButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_GuildLevel,myRankData);
			}
			
			if(cmd.rank != 0)
			{
				myRankData.rank = cmd.rank;
				myRankData.myData = cmd.my_rank_cache;
				UIControlUtil.SetLabelText(m_GuildDataObj,"Level","Lv" + myRankData.myData.value.ToString());
			}
			else
			{
				myRankData.rank = 0;
				myRankData.myData = null;
				UIControlUtil.SetLabelText(m_GuildDataObj,"Level",Localization.Get("NotHas"));
			}
			
			if(cmd.num != 0 && cmd.data != null)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_GuildLevelData.Add(info);
				}
			}
			GuildLevel.SetMyRankData(m_GuildLevelData,myRankData);
	        break;
		}
		case RANKINGTYPE.RankingType_GuildMoney:
		{
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_GuildMoney,out myRankData);
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_GuildDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_GuildButtonObj,"GuildMoneyButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_GuildMoney,myRankData);
			}
			
			if(cmd.rank != 0)
			{
				myRankData.rank = cmd.rank;
				myRankData.myData = cmd.my_rank_cache;
				UIControlUtil.SetLabelText(m_GuildDataObj,"Money", Localization.Get("RankListPanel_GuildFundDes") + " " + myRankData.myData.value.ToString());
			}
			else
			{
				myRankData.rank = 0;
				myRankData.myData = null;
				UIControlUtil.SetLabelText(m_GuildDataObj,"Money",Localization.Get("NotHas"));
			}
			
			if(cmd.num != 0 && cmd.data != null)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_GuildMoneyData.Add(info);
				}
			}
			GuildMoney.SetMyRankData(m_GuildMoneyData,myRankData);
	        break;
		}
		// Guild-wide damage is shown on the GuildInsGuildData object rather than GuildData.
		case RANKINGTYPE.RankingType_GuildGuild:
		{
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_GuildGuild,out myRankData);
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_GuildInsGuildDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_GuildButtonObj,"GuildInsGuildButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_GuildGuild,myRankData);
			}
			
			if(cmd.rank != 0)
			{
				myRankData.rank = cmd.rank;
				myRankData.myData = cmd.my_rank_cache;
				UIControlUtil.SetLabelText(m_GuildInsGuildDataObj,"Damage", Localization.Get("Rank_InsDamage") + " " + myRankData.myData.value.ToString());
			}
			else
			{
				myRankData.rank = 0;
				myRankData.myData = null;
				UIControlUtil.SetLabelText(m_GuildInsGuildDataObj,"Damage",Localization.Get("NotHas"));
			}
			
			if(cmd.data != null && cmd.num != 0)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_GuildAllDmgData.Add(info);
				}
			}

			GuildDamage.SetMyRankData(m_GuildAllDmgData,myRankData);
			break;
		}
		case RANKINGTYPE.RankingType_GuildPerson:
		{
			// This case ignores the reply's rank and my_rank_cache and instead finds the player's
			// place by scanning the accumulated member list for their entity id.
			uint id = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
			
			if(cmd.data != null && cmd.num != 0)
			{
				foreach(RankingCache info in cmd.data)
				{
					m_GuildAllmemberData.Add(info);
				}
			}
			
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(RANKINGTYPE.RankingType_GuildPerson,out myRankData);
			
			if(null == myRankData)
			{
				myRankData = new MyRankingCache();
				myRankData.dataObj = m_GuildInsPlayerDataObj;
				myRankData.buttonObj = CoreUtility.findGameObject(m_GuildButtonObj,"GuildInsPlayerButton");
				m_MyRankData.Add(RANKINGTYPE.RankingType_GuildPerson,myRankData);
			}
			
			// The record is reset first, so a player missing from the list ends with rank 0 and no
			// entry. The loop does not stop at a match, so the last matching entry decides; a
			// match at index 4 gives rank 5.
			myRankData.rank = 0;
			myRankData.myData = null;
			for(int i = 0;i < m_GuildAllmemberData.Count;++ i)
			{
				if(id == m_GuildAllmemberData[i].id)
				{
					myRankData.rank = (uint)(SByte)(i + 1);
					myRankData.myData = m_GuildAllmemberData[i];
				}
			}
			
			if(null != myRankData.myData)
			{
				UIControlUtil.SetLabelText(m_GuildInsPlayerDataObj,"Damage",Localization.Get("Rank_InsDamage") + " " + myRankData.myData.value.ToString());
			}
			else
			{
				UIControlUtil.SetLabelText(m_GuildInsPlayerDataObj,"Damage",Localization.Get("NotHas"));
			}
			
			GuildMemberDamage.SetMyRankData(m_GuildAllmemberData,myRankData);
			break;
		}
		default:
			break;
		}
	}
	
	private void OnChangeRankButtonClick(GameObject obj)
	{
		// The button's user data holds the ranking type as an integer.
		NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
		if(null == userData)
		{
			return;
		}
		
		// Clicking the list that is already shown does nothing.
		if(m_CurShowRank == (RANKINGTYPE)userData.IntValue)
		{
			return;
		}

        // Only values 1 to 8 are accepted; 0 and values of 9 or more are ignored.
        if (userData.IntValue >= 9
            || userData.IntValue <= 0)
        {
            return;
        }

        ShowRankList((RANKINGTYPE)userData.IntValue);
	}
	
	private void OnTabSelectionChanged(GameObject obj)
	{
		// The tab number is the last character of the object name. Button_0 gives 0 and opens the
		// player tab on the power list, and any other digit opens the guild tab on the guild level
		// list. A last character that is not a digit parses as 0.
		string name = obj.name;
		byte type = 0;
		byte.TryParse(name.Trim().Substring(name.Length - 1),out type);
		
		if(0 == type)
		{
			ShowRankList(RANKINGTYPE.RankingType_Power);
			m_PlayerButtonObj.SetActive(true);
			m_GuildButtonObj.SetActive(false);
		}
		else
		{
            ShowRankList(RANKINGTYPE.RankingType_GuildLevel);
			m_PlayerButtonObj.SetActive(false);
			m_GuildButtonObj.SetActive(true);
		}
	}
	
	private void OnGridIconClick(GameObject gobj)
	{
		if(null == gobj)
		{
			return;
		}
		
		// IntValue carries the id of the clicked entry, a player id for player rankings and a
		// guild id for guild rankings; 0 is ignored.
		NGUIX_UIUserData userData = gobj.transform.GetComponent<NGUIX_UIUserData>();
		if(null == userData || 0 == userData.IntValue)
		{
			return;
		}
		
		if(m_CurShowRank == RANKINGTYPE.RankingType_Level
			|| m_CurShowRank == RANKINGTYPE.RankingType_Power
			|| m_CurShowRank == RANKINGTYPE.RankingType_Arena
			|| m_CurShowRank == RANKINGTYPE.RankingType_GuildPerson
            || m_CurShowRank == RANKINGTYPE.RankingType_DragonTowerMaxLevel)
		{
			// Clicking one's own entry opens CharacterPanel instead of the player info lookup.
			uint id = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId());
			if(0 != id && userData.IntValue == id)
			{
				CharacterPanel.Me.ShowPanel();
				return;
			}
			
			if(PlayerInfoPanel.Me != null)
			{
				PlayerInfoPanel.Me.CheckPlayerInfo((uint)userData.IntValue,CheckInfoFrom.CkeckInfo_FromNormal,null);
			}
			
		}
		else if(m_CurShowRank == RANKINGTYPE.RankingType_GuildGuild
			|| m_CurShowRank == RANKINGTYPE.RankingType_GuildMoney
			|| m_CurShowRank == RANKINGTYPE.RankingType_GuildLevel)
		{
			// The player's own guild is recognized by the id in the current type's own-rank
			// record. When that record has no entry, every click requests guild data.
			MyRankingCache myRankData = null;
			m_MyRankData.TryGetValue(m_CurShowRank,out myRankData);
			if(null != myRankData && null != myRankData.myData && userData.IntValue == myRankData.myData.id)
			{
				GuildPanel.Me.ShowPanel();
			}
			else
			{
				GuildInfoPanel.Me.RequireGuildData((uint)userData.IntValue);
			}
		}
	}

    /// <summary>
    /// Looks up one player id in the four player ranking lists. Each out value is null when the id
    /// is absent, including after OnDisable has cleared the lists.
    /// </summary>
    public void GetPersionalRankData(uint id,out RankingCache levCache,
        out RankingCache powerCache,out RankingCache arenaCache,out RankingCache dragonTowerCache)
	{
		levCache = m_LevelData.Find((RankingCache ca) => {return ca.id == id;});
		powerCache = m_PowerData.Find((RankingCache ca) => {return ca.id == id;});
		arenaCache = m_CompeteData.Find((RankingCache ca) => {return ca.id == id;});
        dragonTowerCache = m_TowerData.Find((RankingCache ca) => { return ca.id == id; });
    }
	
	/// <summary>
	/// Does the same lookup for a guild id in the money and level lists; the out parameters come
	/// money first, level second.
	/// </summary>
	public void GetGuildRankData(uint id,out RankingCache moneyCache,out RankingCache levelCache)
	{
		levelCache = m_GuildLevelData.Find((RankingCache ca) => {return ca.id == id;});
		moneyCache = m_GuildMoneyData.Find((RankingCache ca) => {return ca.id == id;});
	}
}
