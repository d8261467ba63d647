/*
 * Drives the 1v1 arena sub-panel. On enable it fills the player info with local values and
 * placeholders, hides the rules and match info, and sends an arena-info request and a PvP
 * instance-count request; SetPlayerArenaInfo later overwrites rank, power, score, dan, honour and
 * remaining matches from the arena reply. The start button sends a match request and preloads
 * fight resources. StartFight stores the start time, registers a 0.5-second timer that shows the
 * elapsed match time, and posts a random auto-talk line to world chat. CancelFight removes that
 * timer and hides the match info.
 */
using UnityEngine;

public class SubPanelArena_Arena : SubPanelBase
{
    GameObject  RuleExplain;
    GameObject  MatchInfo;
    UILabel     MatchInfoTime;
    /// <summary>
    /// Uses realtimeSinceStartup, so the elapsed time shown ignores Time.timeScale.
    /// </summary>
    float		m_StartMatchTime;

    //====================================
    public override void Awake()
    {
        base.Awake();
        RuleExplain		= CoreUtility.findGameObjectX(this.gameObject, "RulesExplain.Explain");
        MatchInfo       = CoreUtility.findGameObject(this.gameObject, "MatchInfo");
        MatchInfoTime   = CoreUtility.findGameObjectComponent<UILabel>(MatchInfo, "Time");
    }

    //=====================================
    public void SetPlayerInfo()
    {
        GameObject playerInfoObj = CoreUtility.findGameObject(this.gameObject, "PlayerInfo");
        EntityBaseComponent	basecontext	= EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if ( null == basecontext ) return ; 
        Role role = (Role)basecontext.GetValueT<Role>("Role", Role.Role_Warrior);

        // 头像
        CoreUtility.findGameObjectComponent<UISprite>(playerInfoObj, "PlayerIcon").spriteName		= ItemUtil.GetHead1Icon(role);
        // 名字
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerName").text				= basecontext.GetValueT<string>("EntityName", "");
        // 等级
        uint level = basecontext.GetValueT<uint>("Level", 0);
        CoreUtility.findGameObjectComponentX<UILabel>(playerInfoObj, "PlayerIcon.PlayerLevel").text	= "Lv" + basecontext.GetValueT<uint>("Level", 0).ToString();
        // 战力
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerPower").text				= basecontext.GetValueT<uint>("Power", 0).ToString();
        // 得分
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerScore").text				= "0";
        // 排名
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerRank").text				= "0";
        // 阶位
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerStage").text				= "";
        // 荣誉
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerHonour").text				= "";
        // 剩余次数
        CoreUtility.findGameObjectComponentX<UILabel>(this.gameObject, "StartFight.LeftCount").text					= "";
    }

    //=====================================
    public override void OnEnable()
    {
        base.OnEnable();
        SetPlayerInfo();

        RuleExplain.SetActive(false);
        MatchInfo.SetActive(false);

        // The replies to these two requests arrive asynchronously; nothing here waits for them.
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REQUEST_ARENA_INFO_CLIENTCMD_C, new RequestArenaInfoClientCmd());
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.GET_PVP_INSTANCE_COUNT_INFO_CLIENT_C, new GetPvpInstanceCountInfoClientCmd() );
    }

    //=====================================
    void ShowRules()
    {
        RuleExplain.SetActive(true);
    }

    //=====================================
    void CloseRules()
    {
        RuleExplain.SetActive(false);
    }

    //=====================================
    void OnRankListClicked()
	{
        if (RankListPanel.Me != null)
        {
            RankListPanel.Me.WantToShowPanel(RANKINGTYPE.RankingType_Arena);
        }
	}

    //=====================================
	public void OnStartFightClicked()
	{
        RequestMatchArenaClientCmd cmd = new RequestMatchArenaClientCmd();
        cmd.type        = 1;
		Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REQUEST_MATCH_ARENA_CLIENTCMD_C, cmd);
		LoadHandler.PreloadMainPlayerFightResource ();
	}

    //=====================================
	void OnCancelFightClicked()
	{
        Network.Message.SendCommand(ClientCmdFirstNumber.BATTLEFIELD_CLIENTCMD, battlefield_command.REQUEST_CANCLE_MATCH_ARENA_CLIENTCMD_C, new RequestCancleMatchArenaClientCmd() );
	}

    //=====================================
	public void OnTimerMatchArenaCountDown()
	{
        // The cast happens before dividing: 125.7 seconds becomes 125, giving 2 minutes 5 seconds,
        // shown as "02:05".
        float deltaTime             = Time.realtimeSinceStartup - m_StartMatchTime;
        int minutes                 = (int)deltaTime / 60;
        int seconds                 = (int)deltaTime % 60;
        MatchInfoTime.text          = string.Format("{0:00}:{1:00}", minutes, seconds );
	}

    //=====================================
    public void StartFight()
    {
        if (visible) {
            BackTownShowPanelUtil.PanelType = BackTownShowPanelType.ArenaSinglePanel;
        }
        m_StartMatchTime				= Time.realtimeSinceStartup;	
		// Removing first keeps repeated StartFight calls from stacking two timers on the same
		// callback.
		UtilGlobalTimer._RemoveTimer(OnTimerMatchArenaCountDown);
		UtilGlobalTimer._AddTimer(0.5f, OnTimerMatchArenaCountDown, false);

        // "00:00" is shown at once, before the first timer tick.
        MatchInfoTime.text              = "00:00";
        MatchInfo.SetActive(true);
  
        // Null means no line was drawn, and then nothing is posted to chat.
        AutoTalk tempAutoTalk           = RCD.RandAutoTalk(2); // 系统喊话的数据类型为2号巡航喊话
        if(tempAutoTalk != null )
        {
            TSingleton<ChatManager>.Me.SetCurChatChannel(CHAT_CHANNEL.CC_WORLD);
            TSingleton<ChatManager>.Me.ChatMessageAccept(tempAutoTalk.Content,false);
        }
    }

    //======================================
    public void CancelFight()
    {
		UtilGlobalTimer._RemoveTimer(OnTimerMatchArenaCountDown);
        MatchInfo.SetActive(false);
    }

    //=====================================
    public void SetPlayerArenaInfo( RepondArenaInfoClientCmd cmd )
    {
        GameObject playerInfoObj = CoreUtility.findGameObject(this.gameObject, "PlayerInfo");
        // A level of 0 means the player has no rank, so the localized "NotHas" text is shown
        // instead of a number.
        if ( 0 == cmd.info.level ) {
            CoreUtility.findGameObject(playerInfoObj, "PlayerRank").GetComponent<UILabel>().text = Localization.Get("NotHas");
        } else {
            CoreUtility.findGameObject(playerInfoObj, "PlayerRank").GetComponent<UILabel>().text = cmd.info.level.ToString();
        }

        // 战力
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerPower").text				= cmd.info.power.ToString();
        // 得分
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerScore").text				= cmd.info.score.ToString();
        // 阶位
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerStage").text				= Localization.Get( ((ARENA_DAN)cmd.info.dan).ToString() );
        // 荣誉
        CoreUtility.findGameObjectComponent<UILabel>(playerInfoObj, "PlayerHonour").text				= TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_1v1).ToString();
        // 剩余次数
        if (cmd.info.used_times >= cmd.info.can_got_prise_times)
        {
            CoreUtility.findGameObjectComponentX<UILabel>(this.gameObject, "StartFight.LeftCount").text = Localization.Get("ArenaPanel_Practice");
        }
        else
        {
            CoreUtility.findGameObjectComponentX<UILabel>(this.gameObject, "StartFight.LeftCount").text = Localization.Get("ArenaPanel_HonorMode") + cmd.info.used_times.ToString() + "/" + cmd.info.can_got_prise_times.ToString();
        }
    }
}
