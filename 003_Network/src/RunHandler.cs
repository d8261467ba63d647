/*
 * Implements the in-game state. OnEnter resets the map and asks the server for player data when
 * there is no game instance. It then moves the camera out of opera mode and reads the main
 * player's MapID to set the map field, music and scene effects. Finally it either starts a pending
 * end-of-instance opera or checks the card panel. OnLeave destroys entities, stops music, unloads
 * effects and closes panels, and static getters expose the current map and field.
 */
using UnityEngine;

class RunHandler : StateHandler
{
	static RunHandler ms_instance = null;
	public static RunHandler Me
	{
		get
		{
			return ms_instance;
		}
	}
	
	private MapFieldType m_MapFieldType = MapFieldType.None;
	public static MapFieldType CurrentMapFieldType
	{
		get
		{
			if( null == Me )
			{
				return MapFieldType.None;
			}
			
			// While login is active the field reads as Login, whatever value is stored.
			if( HandlerType.LOGINHANDLER == HandlerManager.CurrentHandlerType )
			{
				return MapFieldType.Login;
			}
			
			return Me.m_MapFieldType;
		}
	}
	
	private uint m_MapId = 0;
	public static uint CurrentMapId
	{
		get
		{
			if( null == Me )
			{
				return 0;
			}
			
			return Me.m_MapId;
		}
	}
	
	/// <summary>
	/// Set through SetEndToCityOpera; LoadHandler preloads its timeline, and OnEnter starts the
	/// opera and resets this to 0.
	/// </summary>
	public int InstanceEndToCityOpera = 0;
	public void SetEndToCityOpera(int opera_id)
	{
		InstanceEndToCityOpera = opera_id;
	}
	
	void Awake()
	{
		ms_instance = this;
	}
	
	public override HandlerType HandlerType
	{
		get
		{
			return HandlerType.RUNHANDLER;
		}
	}
	
	public override bool Load()
	{
		return true;
	}
	
	public override void Release()
	{
	}
	
	/// <summary>
	/// Runs only while run is the active handler, and calls OnLeave then OnEnter directly, so
	/// HandlerManager's current handler does not change.
	/// </summary>
	public void ReEnter()
	{
		if( HandlerType.RUNHANDLER != HandlerManager.CurrentHandlerType )
		{
			return ;
		}
		
		OnLeave();
		
		OnEnter();
	}
	
	public override void OnEnter()
	{
		m_MapId = 0;
		m_MapFieldType = MapFieldType.None;

		if( null == ServerSingleInstance.GameInstance.Me )
		{
			Network.Message.SendCommand( ClientCmdFirstNumber.DATA_CLIENTCMD, (int)player_data_command.CLIENT_INTOSCNEE_PLAYERDATA_CLIENTCMD_C );
		}
		
		if( null != SDCameraSystem.Me )
		{
			SDCameraSystem.Me.RemoveCameraMode(SDCameraMode.OPERA_CAMERA);
			if( null != SDCameraSystem.Me.m_RealCamera )
			{
				SDCameraSystem.Me.m_RealCamera.fieldOfView = 39.0f;
			}
		}
		
		if( !IsLoadComplete() )
		{
			Load();
			SetLoadComplete();
		}
		
		// Without a main player component the map stays 0 and the field stays None.
		EntityBaseComponent ecpt = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if(ecpt != null)
		{
			m_MapId = ecpt.GetValueT<uint>( "MapID", 0 );
			MapData md = RCD.MapData(m_MapId);
			if( null != md )
			{
				m_MapFieldType = (MapFieldType)md.Field;
				if( SoundSetManager.Me.IsBackMusic
					&& (string.IsNullOrEmpty(md.SenceSound) == false) )
				{
					RepeatSoundManager.LoopSoundRequestInfo soundInfo = new RepeatSoundManager.LoopSoundRequestInfo();
					soundInfo.clipName = md.SenceSound;
					soundInfo.soundType = LoopSoundType.SceneBackgrounMusic;
					soundInfo.volume = 1;
					soundInfo.FadeIn = true;
					TSingleton<RepeatSoundManager>.Me.PlaySound(soundInfo);
				}
				SceneEffectUtil.LoadSceneEffect(md.ResourceName, md.id );
			}
			ecpt.TriggerEvent((int)EntityEvent.OnEnterRunHandler, null);
		}
		
		if( 0 == InstanceEndToCityOpera )
		{
			SysPlaCardPanel.Me.CheckFirstTimeShow();
		}

		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent( GlobalEvent.RunHandler_Enter, null );

		LoadingPanel.Me.ClosePanel();
		TSingleton<MapScreenCache>.Me.processMapPlayer();

		// The opera ID is stored on the player as OperaId before the opera starts, and the HUD
		// panel is then closed.
		if( 0 != InstanceEndToCityOpera )
		{
			if( null != ecpt )
			{
				ecpt.SetValueT<uint>( "OperaId", (uint)InstanceEndToCityOpera );
			}

			TSingleton<SDOperaSystem>.Me.startOpera( InstanceEndToCityOpera );
			InstanceEndToCityOpera = 0;
			HUDPanel.Me.ClosePanel();
		}
		
		// The entity resource and component caches are cleared at the end of every entry.
		EntityResourceCache.RemoveAll();
		EntityComponentCache.RemoveAll();
	}
	
	static void SceneEnterRecycleResource()
	{
		ResourceDatabase.Me.RecycleResourceOnSceneChanged();
	}
	
	public override void OnLeave()
	{
		UtilGlobalTimer._RemoveTimer(SceneEnterRecycleResource);

		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent( GlobalEvent.RunHandler_Leave, null );
		
		EntityManager.Me.DestroyAllEntity(false);
		
		TSingleton<RepeatSoundManager>.Me.StopSound( LoopSoundType.SceneBackgrounMusic, true );
		SceneEffectUtil.UnloadSceneEffect();

		m_MapFieldType = MapFieldType.None;
		PanelManager.Me.ClosePanels(LayoutClass.None);
		
		m_MapId = 0;
	}
	
	void OnGUILoaded()
	{
	}
}
