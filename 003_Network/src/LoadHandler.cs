/*
 * Implements the loading screen between the other states. Callers name a target through WantTo,
 * which activates this handler. OnEnter shows the loading panel and then requests one of two
 * things: for the run target, the scene named by the main player's MapID along with its timelines,
 * effects, NPCs and panels; for the login target, the login town scene. When the scene asset
 * arrives, a timer jumps to the target once ResManager reports that all resource loading is
 * finished. OnLeave removes that timer and hands the screen to the camera mask or closes the
 * loading panels.
 */
using UnityEngine;
using System.Collections.Generic;

class LoadHandler : StateHandler
{
	private static LoadHandler ms_instance = null;
	public static LoadHandler Me
	{
		get
		{
			return ms_instance;
		}
	}

	private uint m_LoadingMapID = 0;
	private bool m_RunningSceneLoaded = false;
	private string m_LoadingMapName = string.Empty;
	private HandlerType m_WantToHandler = HandlerType.HandlerInvalid;
	
	void Awake()
	{
		ms_instance = this;
	}
	
	/// <summary>
	/// Records the target and then activates this load handler itself, because HandlerType here is
	/// LOADHANDLER, not the target; OnEnter then loads for m_WantToHandler.
	/// </summary>
	public void WantTo( HandlerType type )
	{
		if( (HandlerType.LOADHANDLER == type) || ( HandlerType.HandlerInvalid == type) )
		{
			// 禁止自跳转
			return;
		}
		
		m_WantToHandler = type;
		
		HandlerManager.Me.SetHandlerActive( HandlerType );
	}
	
	public HandlerType WantToHandlerType
	{
		get
		{
			return m_WantToHandler;
		}
	}
	
	public override HandlerType HandlerType
	{
		get
		{
			return HandlerType.LOADHANDLER;
		}
	}
	
	public override bool Load()
	{
		return true;
	}
	
	public override void OnEnter()
	{
		ResManager.ResetResourceLoadingCount();
		
		{
			// close login ui
			PanelManager.Me.ClosePanels( LayoutClass.Login );
		}
		{
			if( null != LoadingPanel.Me )
			{
				LoadingPanel.Me.ShowPanel();
			}
			else
			{
				PanelManager.GetPanel( "LoadingPanel" ).ShowPanel();
			}
		}
		
		// Cleared before the requests below, so a failed run-scene lookup leaves them empty; with
		// any target other than run or login, no scene is requested.
		m_LoadingMapID = 0;
		m_LoadingMapName = string.Empty;
		if( HandlerType.RUNHANDLER == m_WantToHandler )
		{
			RequestLoadRunHandlerScene();
		}
		else if( HandlerType.LOGINHANDLER == m_WantToHandler )
		{
			RequestLoginHandlerScene();
		}
		if( CameraMaskPanel.Me != null )
		{
			CameraMaskPanel.Me.ShowAndSetMaskAlphaToOne();
		}
	}	

	/// <summary>
	/// Requests resources for the panels shared by every map and then for the map field: guide and
	/// dragon-soul panels for FirstBattle, guide, HUD and top-depth panels for Rest, and fighting
	/// and instance panels for any other field. A panel is skipped while its Me is unset.
	/// </summary>
	void CheckPanelNeedLoad(MapFieldType field)
	{
		if( (PanelBase)EventCapturePanel.Me )
		{
			EventCapturePanel.Me.RequestLoadPanelResource();
		}
		
		if( (PanelBase)PlayerAlwaysPanel.Me )
		{
			PlayerAlwaysPanel.Me.RequestLoadPanelResource();
		}
		
		if( (PanelBase)LayoutWaitLoadingPanel.Me )
		{
			LayoutWaitLoadingPanel.Me.RequestLoadPanelResource();
		}
		
		if(MapFieldType.FirstBattle == field)
		{
			if( (PanelBase)FirstBattleGuidePanel.Me )
			{
				FirstBattleGuidePanel.Me.RequestLoadPanelResource();
			}
			
			if( (PanelBase)DragonSoulFetchPanel.Me )
			{
				DragonSoulFetchPanel.Me.RequestLoadPanelResource();
			}
		}
		else if(MapFieldType.Rest == field)
		{
			if( (PanelBase)NewPlayerGuidePanel.Me )
			{
				NewPlayerGuidePanel.Me.RequestLoadPanelResource();
			}
			
			if( (PanelBase)HUDPanel.Me )
			{
				HUDPanel.Me.RequestLoadPanelResource();
			}
			
			if( (PanelBase)TopDepthPanel.Me )
			{
				TopDepthPanel.Me.RequestLoadPanelResource();
			}
		}
		else
		{
			if( (PanelBase)FightingPanel.Me)
			{
				FightingPanel.Me.RequestLoadPanelResource();
			}
			
			if( (PanelBase)InstancePanel.Me)
			{
				InstancePanel.Me.RequestLoadPanelResource();
			}
		}
	}
	
	void RequestLoadRunHandlerScene()
	{
		if( !IsLoadComplete() )
		{
			Load();
		}
		
		
		// The map comes from the MapID property that LoginHandler.OnAddMapMapScreenClientCmd sets
		// on the main player; a missing player or map config logs an error and nothing is loaded.
		EntityBaseComponent ecpt = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if( null == ecpt )
		{
			Debug.LogError("LoadHandler.OnEnter ==== Main Player not found");
			
			return ;
		}
		
		m_LoadingMapID = ecpt.GetValueT<uint>( "MapID", 0 );
		
		MapData md = RCD.MapData(m_LoadingMapID);
		if( null == md )
		{
			Debug.LogError("LoadHandler.OnEnter ==== Scene Config Lost, MapID := " + m_LoadingMapID);
			return ;
		}
		
		
		m_LoadingMapName = md.ResourceName;

		SceneLoader.Me.Load( m_LoadingMapName, OnSceneAessetLoaded );
		
		
		
		// Timeline preloads depend on the map field: the two first-battle operas for field 7, or
		// the pending RunHandler.InstanceEndToCityOpera when the field is 1 and an opera is
		// pending.
		if( 7 == md.Field )
		{
			SDTimelineProto pre_proto =  TSingleton<SDOperaSystem>.Me.findTimelineProto( "Opera_FirstBattle_1" );
			if( null != pre_proto )
			{
				SDTimelineProto.Preload(pre_proto);
			}
			pre_proto =  TSingleton<SDOperaSystem>.Me.findTimelineProto( "Opera_FirstBattle_2" );
			if( null != pre_proto )
			{
				SDTimelineProto.Preload(pre_proto);
			}

			FirstBattleGuidePanel.RequestLoadDragonSoulForFirstBattle();
		}
		else if( ( 1 == md.Field ) && ( 0 != RunHandler.Me.InstanceEndToCityOpera ) )
		{
			OperaEntry opera = RCD.OperaEntry(RunHandler.Me.InstanceEndToCityOpera);
			if(opera != null && !string.IsNullOrEmpty(opera.Name))
			{
				SDTimelineProto timeline =  TSingleton<SDOperaSystem>.Me.findTimelineProto( opera.Name );
				if( null != timeline )
				{
					SDTimelineProto.Preload(timeline);
				}
			}
		}
		
		EffectResourceDatabase.Me.RequestAssetBundle("Common_1", false);
		
		PreloadMainPlayerFightResource();
		
		// NPCs are preloaded for every field except 1.
		if( 1 != md.Field )
		{
			PreloadRunHandlerSceneNpc( m_LoadingMapID, true );
		}
		
		if( ( null != PanelManager.Me ) )
		{
			PanelManager.Me.AddRunningPanels();
			
			CheckPanelNeedLoad((MapFieldType)md.Field);
		}
	}
	
	public static void PreloadMainPlayerFightResource()
	{
		MainPlayerSkillComponent skillcpt = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
		if( null == skillcpt )
		{
			return ;
		}
		
		if( null == TSingleton<DragonSoulManager>.Me )
		{
			return ;
		}
		
		
		// Falls back to Role_Num when the Role property is missing; only warrior and rabbi get a
		// role effect bundle.
		Role role = skillcpt.GetValueT<Role>("Role", Role.Role_Num);
		
		List<string> asset_list = new List<string>();
		if( Role.Role_Warrior == role )
		{
			EffectResourceDatabase.Me.RequestAssetBundle( "JianShiNanEff", true );
		}
		else if( Role.Role_Rabbi == role )
		{
			EffectResourceDatabase.Me.RequestAssetBundle( "FaShiNvEff", true );
		}
		
		SkillPrepareLoader.GartherModelEventEffect( EntityUtil.PlayerSkeletonName[ (int)role ], asset_list );
		EffectResourceDatabase.Me.RequestResourceList( asset_list, 1.0f, false );
		
		ushort[] skill_ids = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
		List<ushort> cur_skill_ids = new List<ushort>( skillcpt.m_ClientSkillData.Keys );
		// Requests resources for each equipped dragon-soul base ID and passes the skill IDs the
		// player already holds.
		foreach(int skill_id in skill_ids)
		{
			EntityUtil.RequestLoadDragonSoulResource( (ushort)skill_id, role, cur_skill_ids, false );
		}
	}
	
	public static void PreloadRunHandlerSceneNpc(uint map_id, bool incEffect )
	{
		SceneConfig sceneConfig = TSingleton<NpcConfigManager>.Me.GetSceneConfig( (int)map_id );
		if( null == sceneConfig )
		{
			return ;
		}
		
		List<int> requested_npc = new List<int>();
		// The list limits each NPC id to one request, e.g. ids 5, 5, 9 request 5 and 9 once each.
		// Effects are included when incEffect is set or the NPC's groupid is 0.
		foreach( NpcDef nd in sceneConfig.NpcSet)
		{
			if( requested_npc.Contains( nd.id ) )
			{
				continue;
			}
			
			requested_npc.Add(nd.id);
			EntityUtil.RequestLoadNpc( nd.id, incEffect || ( 0 == nd.groupid ), false );
		}
	}
	
	void RequestLoginHandlerScene()
	{
		m_LoadingMapName = "town_01";

		SceneLoader.Me.Load( m_LoadingMapName, OnSceneAessetLoaded );
	}
	
	/// <summary>
	/// Ignored while no target is set; otherwise the jump waits for a 0.5 second timer.
	/// </summary>
	void OnSceneAessetLoaded( string sceneName )
	{
		if( HandlerType.HandlerInvalid == m_WantToHandler )
		{
			return ;
		}

		if( HandlerType.RUNHANDLER == m_WantToHandler )
		{
			m_RunningSceneLoaded = true;
		}

		LoadFinished();
	}
	
	void LoadFinished()
	{
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.5f, TimerJumpToWantHandler, false);
	}
	
	void TimerJumpToWantHandler()
	{
		// While resources are still loading it returns and leaves the timer registered, so a later
		// tick tries again; after switching handlers it removes the timer.
		if( false == ResManager.IsResourceingLoadingFinish )
		{
			return ; 
		}
		HandlerManager.Me.SetHandlerActive( m_WantToHandler );
		
		UtilGlobalTimer._RemoveTimer( TimerJumpToWantHandler );
	}
	
	public override void OnLeave()
	{
		UtilGlobalTimer._RemoveTimer( TimerJumpToWantHandler );
		m_RunningSceneLoaded = false;
		// For a run target the camera mask handles the hand-over and RunHandler.OnEnter closes the
		// loading panel; for other targets both panels are closed here.
		if(m_WantToHandler == HandlerType.RUNHANDLER)
		{
			if(CameraMaskPanel.Me != null)
			{
				CameraMaskPanel.Me.OnRunHandlerEnter();
			}
		}
		else
		{
			if(CameraMaskPanel.Me != null)
			{
				CameraMaskPanel.Me.ClosePanel();
			}
			 LoadingPanel.Me.ClosePanel();
		}
	}
}
