/*
 * Implements the login state. On Awake it listens for two events: static data finishing to load,
 * which starts the platform SDK and requests the login panels, and the movie panel starting. Load
 * runs on the first entry only: it registers the server's add-to-map message, loads the login
 * scene and panels, and polls a timer that shows the login panel once resources are ready and the
 * movie is hidden. When the server places the selected character on a map while this state is
 * active, the main player entity is built with that map and position, and LoadHandler and
 * RunHandler later read them.
 */
using UnityEngine;

public class LoginHandler : StateHandler
{
	public static LoginHandler Me;


	public const uint LOGIN_SCENE_MAP_ID = 100;
	public const string LOGIN_SCENE_NAME = "town_01";
	
	
	/// <summary>
	/// Scene and position from the most recent add-to-map message.
	/// </summary>
	uint m_LoginMapID = 0;
	Vector3 m_LoginRolePos = Vector3.zero;
	/// <summary>
	/// Set through SetLoginPlayerData; a main player is created only when this is set with a
	/// nonzero charid.
	/// </summary>
	public SelectPlayerData m_LoginPlayerData = null;
	
	/// <summary>
	/// Drops the game connection.
	/// </summary>
	public void FreeConn()
	{
		NetworkManager.Me.Disconnect();
	}

	/// <summary>
	/// Delivers a named login event to the components of the login state.
	/// </summary>
	public void TriggerEvent(string eventName, object arg)
	{
		gameObject.SendMessage(eventName, arg, SendMessageOptions.DontRequireReceiver);
	}

	void clearRoleData()
	{
		m_LoginMapID = 0;
		m_LoginRolePos = Vector3.zero;
		m_LoginPlayerData = null;
	}
	
	void Awake()
	{
		Me = this;
		
		UtilGlobalEvent._RegisterEvent( GlobalEvent.OnStatic_Record_DataLoaded		, OnStatic_Record_DataLoaded );
		UtilGlobalEvent._RegisterEvent( GlobalEvent.MoviePanelStartScene		, OnMoviePanelStartScene );
	}
	
	void OnStatic_Record_DataLoaded( object arg )
	{
		PlatformSdkMain.Sdk.initSdk();
		
		DCAgentWrapper.init( ChannelConfig1.GetValue("channel_name") );
		
		SceneEffectUtil.LoadSceneEffect(LOGIN_SCENE_NAME, LOGIN_SCENE_MAP_ID);
		TSingleton<ChatManager>.Me.InitFilterStringList();
		LoginPanel.Me.RequestLoadPanelResource();
		CreateSelectPanel.Me.RequestLoadPanelResource();
		LoadingPanel.Me.RequestLoadPanelResource();
	}
	
	public override HandlerType HandlerType
	{
		get
		{
			return HandlerType.LOGINHANDLER;
		}
	}
	
	/// <summary>
	/// Registers the message handler, starts loading and the 0.5 second login-UI timer, and then
	/// marks load complete, so OnEnter calls this only on the first entry.
	/// </summary>
	public override bool Load()
	{	
		Network.Message.RegisterCommandHandler( OnAddMapMapScreenClientCmd, ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, (int)map_screen_command.ADD_MAP_MAPSCREEN_CLIENTCMD_S );
		SceneLoader.Me.Load(LOGIN_SCENE_NAME, OnLoginSceneLoaded);
		PanelManager.Me.LoadSpecialPanels();
		PanelManager.Me.AddLoginPanels();
		
		TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.5f, TimerCheckShowLoginUI, false );
		PreloadPlayerEntityResource();

		SetLoadComplete();
		
		return true;
	}
	
	public void SetLoginPlayerData(SelectPlayerData data)
	{
		m_LoginPlayerData = data;
	}

	public LoginUIEnum LoginUI;
	/// <summary>
	/// Login and network-error modes start connecting and show the login panel, and the error mode
	/// also broadcasts a relogin notice; the create/select panel is shown only in CreateSelectUI
	/// mode and is closed otherwise.
	/// </summary>
	public void ShowLoginUI()
	{
		if( (LoginUIEnum.LoginUI == LoginUI) || (LoginUIEnum.NetworkErrorLoginUI == LoginUI) )
		{
			if( null != LoginPanel.Me )
			{	
				TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer( true );
				LoginPanel.Me.ShowPanel();
				
				if( LoginUIEnum.NetworkErrorLoginUI == LoginUI )
				{
					if( null != BroadcastPanel.Me )
					{
						BroadcastPanel.Me.AddBroadcastText( "[C9AC80]" + Localization.Get("NetworkErrorRelogin") );
					}
				}
			}
		}
		if(null != CreateSelectPanel.Me)
		{
			if( LoginUIEnum.CreateSelectUI == LoginUI )
			{
				CreateSelectPanel.Me.ShowPanel();
			}
			else
			{
				CreateSelectPanel.Me.ClosePanel();
			}
		}
	}
	
	void PreloadPlayerEntityResource()
	{
		ResourceDatabase.Me.RequestResource( ResType.prefab_entity, "fashinv", null, null );
		ResourceDatabase.Me.RequestResource( ResType.prefab_entity, "jianshinan", null, null );
		EffectResourceDatabase.Me.RequestAssetBundle( "Common_0", true );
		EffectResourceDatabase.Me.RequestAssetBundle( "LoginShowEff", true );
	}
	
	void OnLoginSceneLoaded( string sceneName )
	{		
	}

	void OnMoviePanelStartScene( object arg )
	{
		PreloadPlayerEntityResource();
	}
	
	public override void OnEnter()
	{
		// Entering login tears down the game instance, all entities, items and dragon souls. The
		// first entry runs Load and starts connecting; later entries go through ShowLoginUI
		// instead.
		if( null != ServerSingleInstance.GameInstance.Me )
		{
			ServerSingleInstance.GameInstance.Me.Destroy();
		}
		EntityManager.Me.DestroyAllEntity( true );
		TSingleton<ItemManager>.Me.ClearAllItem();
		TSingleton<DragonSoulManager>.Me.Reset();
		
		if( !IsLoadComplete() )
		{
			Load();
			TSingleton<LoginSystem>.Me.StartTryConnectPlatformAndRequestServer( true );
		}
		else
		{
			ShowLoginUI();	
		}
		
		if(null != SDCameraSystem.Me)
		{
			SDCameraSystem.Me.Clear();
			SDCameraSystem.Me.PushCameraMode(SDCameraMode.OPERA_CAMERA);
			
			// Pushes the opera camera mode and then resets the real camera to the origin with a 31
			// degree field of view.
			Vector3 vUnused = new Vector3(0, 100f, 0);
			SDCameraSystem.Me.UpdateCamera(vUnused, false);
			
			SDCameraSystem.Me.m_RealCamera.transform.position = Vector3.zero;
			SDCameraSystem.Me.m_RealCamera.transform.rotation = Quaternion.identity;
			SDCameraSystem.Me.m_RealCamera.fieldOfView = 31.0f;
		}
		SceneEffectUtil.LoadSceneEffect(LOGIN_SCENE_NAME, LOGIN_SCENE_MAP_ID);
		
		TSingleton<RepeatSoundManager>.Me.StopSound( LoopSoundType.SceneBackgrounMusic, false );
		// The previous scene track is always stopped; login music plays only when background music
		// is enabled in sound settings.
		if( SoundSetManager.Me.IsBackMusic )
		{
			RepeatSoundManager.LoopSoundRequestInfo soundInfo = new RepeatSoundManager.LoopSoundRequestInfo();
			soundInfo.clipName = "LoginBackSound";
			soundInfo.soundType = LoopSoundType.SceneBackgrounMusic;
			soundInfo.volume = 1;
			soundInfo.FadeIn = true;
			TSingleton<RepeatSoundManager>.Me.PlaySound(soundInfo);
			
		}

		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent( GlobalEvent.LoginHandler_Enter, null );
	}

	void TimerCheckShowLoginUI()
	{
		if( false == ResManager.IsResourceingLoadingFinish )
		{
			return ; 
		}
		
		// Set as soon as resources are done, even when the movie panel still holds back the login
		// panel.
		ResManager.IsNeedClosePrepareUI = true;
		
		// The timer is removed only when the movie panel exists and is hidden; in every other case
		// it stays registered and checks again.
		if( ( (PanelBase)MoviePanel.Me) && ( false == MoviePanel.Me.visible ) )
		{
			UtilGlobalTimer._RemoveTimer( TimerCheckShowLoginUI );
			
			if( (PanelBase)LoginPanel.Me )
			{
				LoginPanel.Me.ShowPanel();
			}
		}
	}
	
	public override void OnLeave()
	{
		UtilGlobalTimer._RemoveTimer( TimerCheckShowLoginUI );
		
		TSingleton<LoginSystem>.Me.FinishLogin();
		
		TSingleton<LoginSystem>.Me.m_SelectPlayerList.Clear();
		
		PlatformSdkMain.Sdk.submit_extend_data();
		PanelManager.Me.ClosePanels( LayoutClass.Login );
		TSingleton<RepeatSoundManager>.Me.StopSound( LoopSoundType.SceneBackgrounMusic, true );
		SceneEffectUtil.UnloadSceneEffect();
	}
	
	
	
	void OnAddMapMapScreenClientCmd( Network.Message msg )
	{
		// Messages are dropped unless login is the active handler.
		if( HandlerType != HandlerManager.CurrentHandlerType )
		{
			return ;
		}        
		
		AddMapMapScreenClientCmd cmd = new AddMapMapScreenClientCmd();
		msg.ReadStruct<AddMapMapScreenClientCmd>(ref cmd);
		
		m_LoginMapID = cmd.scene_id;
		m_LoginRolePos = cmd.pos.XYZ;
		
		// The map and position are stored first; a scene of 0, or no selected character with a
		// nonzero charid, stops here.
		if (m_LoginMapID == 0)
		{
			return;
		}
		
		if( ( null == m_LoginPlayerData ) || ( 0 == m_LoginPlayerData.charid ) )
		{
			return ;
		}
		
		Profiler.BeginSample("LoginHandler.CreateMainPlayer");
		ulong cur_id = EntityManager.Me.GetPlayerId();
		// An existing main player with a different ID is destroyed before the new one is created.
		if( cur_id != m_LoginPlayerData.charid )
		{
			EntityManager.Me.DestroyEntityNoCache( cur_id );
		}
		
		GameObject root = new GameObject("MainPlayer");
		root.transform.parent = Util.PlayerRoot.transform;
		
		// The entity ID combines the player entry type with the selected charid.
		ulong eid = EntityUtil.MakeEntityID( SceneEntryType.SceneEntry_Player, m_LoginPlayerData.charid );
		
		EntityCreator.CreateMainPlayer( root, eid );
		
		EntityUtil.PreInitEntity( root );
		EntityBaseComponent ecpt = root.GetComponent<EntityBaseComponent>();
		
		MapScreenPlayerData_Util.Entity_Add_SelectPlayerData( ecpt,  m_LoginPlayerData );
		// These properties are added after PreInitEntity and before InitEntity; MapID is the value
		// LoadHandler and RunHandler read from this component.
		ecpt.SetAddProperty( "MapID", m_LoginMapID );
		ecpt.SetAddProperty( "RolePos", m_LoginRolePos );
		ecpt.SetAddProperty( "Direction", (float)(0) );

		EntityUtil.InitEntity( root );
		Profiler.EndSample();
	}
}
