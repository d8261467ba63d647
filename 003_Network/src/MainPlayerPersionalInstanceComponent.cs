/*
 * Ties the main player to the single-player game instance through global events registered in
 * OnInit and released in OnShutDown. When the instance is destroyed, a dead or ghost player is
 * revived at its current position. Entering a map notifies the instance and either resets fight
 * data or, on rest maps, strips statuses and ends the dragon-soul transformation. Activation sets
 * Rage at the wait-battle step and drops the legend-task piece.
 */
using UnityEngine;
using System;

public class MainPlayerPersionalInstanceComponent : EntityComponent {

  EntityPlayerServerLogicComponent m_ServerPlayer;

  public override void OnInit()
  {
    // Cached for OnServerGameInstanceActive, which assumes the same object carries an
    // EntityPlayerServerLogicComponent.
    m_ServerPlayer = GetComponent<EntityPlayerServerLogicComponent>();

    UtilGlobalEvent._RegisterEvent((int)GlobalEvent.RunHandler_Enter, OnRunHandler_Enter);
    UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnServerGameInstanceActive, OnServerGameInstanceActive);
    UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnServerGameInstanceDestroy, OnServerGameInstanceDestroy);
  }

  public override void OnShutDown()
  {
    UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.RunHandler_Enter, OnRunHandler_Enter);
    UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnServerGameInstanceActive, OnServerGameInstanceActive);
    UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnServerGameInstanceDestroy, OnServerGameInstanceDestroy);
  }

  void OnServerGameInstanceDestroy(System.Object arg)
  {
    SceneEntryState state = GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_MAX);

    if (SceneEntryState.SceneEntryState_Death == state || SceneEntryState.SceneEntryState_Ghost == state) {
      RelivePlayerDeathReliveClientCmd relive;

      relive = new RelivePlayerDeathReliveClientCmd();
      relive.tempid = EntityUtil.GetEntityId(EntityID);
      relive.pos.XYZ = transform.position;

      DeathReliveMsg.Me.DoRelivePlayerDeathReliveClientCmd(relive);
    }

    // Runs after any revive, so the player always leaves the instance in the Normal state.
    SetValueT("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
  }

  void OnRunHandler_Enter(System.Object arg)
  {
    if (ServerSingleInstance.GameInstance.Me != null) {
      ServerSingleInstance.GameInstance.Me.enterScene();
    }

    if(MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType) {
      GetComponent<EntityClientDamageComponent>().ResetFightData();
    }
    else if (MapFieldType.Rest == RunHandler.CurrentMapFieldType) {
      GetComponent<EntityClientBuffStatusContainer>().removeAllStatus(false);

      GamePlayerDragonSoulComponent dragonSoul = GetComponent<GamePlayerDragonSoulComponent>();
      if (dragonSoul && dragonSoul.getCurDragonSoul() != null) {
        dragonSoul.ServerEndDragonSoulTranslate(null);
      }
      if (GetValueT<UInt32>("DragsoulTransId") != 0)
      {
        SetValueT("DragsoulTransId", 0u);
      }
    }
  }

  void OnServerGameInstanceActive(System.Object arg)
  {
    if (ServerSingleInstance.GameInstance.Me == null)
      return;

    if(FBStatusStep.WAIT_BATTLE_STEP == ServerSingleInstance.GameInstance.Me.Step)
    {
      SetValueT("Rage", RCD.Some().Rage);
    }
    m_ServerPlayer.RemovePlayerLogic<PlayerLogic.ServerPlayerLogic_LegendTask>();
  }

  /// <summary>
  /// Drives the instance's loop once per frame while an instance exists.
  /// </summary>
  void Update()
  {
    if (ServerSingleInstance.GameInstance.Me != null) {
      ServerSingleInstance.GameInstance.Me.loop();
    }
  }
}
