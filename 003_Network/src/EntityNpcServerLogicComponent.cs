/*
 * Holds the server-side behaviour pieces of an NPC as a list of ServerNpcLogic objects, rebuilt
 * from the NpcProperty row whenever LogicID changes. Other components fetch a piece by exact type
 * through GetNpcLogic, and AI events go to the state-machine piece when it exists. Kill requests,
 * the optional lifetime timer, and a shutdown without a prior system kill can all run the Death
 * piece's DoDeathLogic. The list is destroyed on shutdown and again on Unity destruction, where
 * the second pass finds it empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EntityNpcServerLogicComponent : EntityComponent {
  List<NpcLogic.ServerNpcLogic> m_NpcLogic = new List<NpcLogic.ServerNpcLogic>();

  /// <summary>
  /// Matches the exact runtime type, so a subclass of T is not returned; the first match wins.
  /// </summary>
  public T GetNpcLogic<T>() where T : NpcLogic.ServerNpcLogic {
    System.Type targetType = typeof(T);
    foreach (NpcLogic.ServerNpcLogic logic in m_NpcLogic) {
      if (logic.GetType() == targetType)
        return logic as T;
    }
    return null;
  }
  public void AddNpcLogic(NpcLogic.ServerNpcLogic logic)
  {
    if (logic == null)
      return;

    m_NpcLogic.Add(logic);
  }
  /// <summary>
  /// Removes and destroys only the first exact-type match; the break also stops the foreach from
  /// reading the changed list.
  /// </summary>
  public void RemoveNpcLogic<T>() where T : NpcLogic.ServerNpcLogic
  {
    System.Type targetType = typeof(T);

    foreach (NpcLogic.ServerNpcLogic logic in m_NpcLogic) {
      if (logic.GetType() == targetType) {
        m_NpcLogic.Remove(logic);
        logic.destroy();
        break;
      }
    }
  }

  public void SendAiEvent(AIEventEnum evt)
  {
    NpcLogic.ServerNpcLogic_AIStateMachine AiMachineComp = GetNpcLogic<NpcLogic.ServerNpcLogic_AIStateMachine>();
    if (AiMachineComp != null) {
      AiMachineComp.SendEvent(evt);
    }
  }

  void OnDestroy() {
    ClearNpcLogic();
  }

  /// <summary>
  /// Destroys every piece before clearing, and cancels the lifetime timer so a rebuild does not
  /// leave the old timer running.
  /// </summary>
  void ClearNpcLogic()
  {
    m_NpcLogic.ForEach(delegate(NpcLogic.ServerNpcLogic logic) {
      logic.destroy();
    });
    m_NpcLogic.Clear();
    if (TSingletonX<UtilGlobalTimer>.Me != null)
      TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(TimerLifeEndServerKill);
  }

  private bool m_KillBySystem;
  public bool KillBySystem
    {
        get
        {
            return m_KillBySystem;
        }
        set
        {
            m_KillBySystem = value;
        }
    }

    public override void OnPreInit() {
    SetAddPropertyT<bool>("NpcAiPause", false);
    // The team GameScene.regNpc sets; -1 is no team.
    SetAddPropertyT<int>("NpcTeamId", -1);
  }

  bool m_Started;

  public override void OnInit()
  {
    // Set before the first OnLogicChanged call below, so the initial build already runs
    // InitProperty.
    m_Started = true;

    RegisterEvent((int)EntityEvent.ServerNpc_KillMe, OnServerNpc_KillMe);
    RegisterEvent((int)EntityEvent.ServerPkEntry_Die, OnServerNpc_Die);

    ConnectProperty("LogicID", OnLogicChanged);
    OnLogicChanged("LogicID", 0u, GetValueT<uint>("LogicID"));

    if (ServerSingleInstance.GameInstance.Me != null) {
      ServerSingleInstance.GameInstance.Me.regNpc(this);
    }
  }

  /// <summary>
  /// An NPC not already killed by the system goes through the kill path, which runs the death logic
  /// only in the Normal state. It then leaves the game instance and the NPC manager.
  /// </summary>
  public override void OnShutDown() {
    if (! KillBySystem)
      OnServerNpc_KillMe(null);

    if (ServerSingleInstance.GameInstance.Me != null) {
      ServerSingleInstance.GameInstance.Me.unregNpc(this);
      ServerSingleInstance.GameNpcManager.Me.RemoveNpc(EntityUtil.GetEntityId(EntityID));
    }

    ClearNpcLogic();
  }

  void OnLogicChanged(string property, object oldArg, object newArg)
  {
    // Old pieces and the old timer go first, so a LogicID of 0, or one without a row, leaves the
    // NPC with no logic.
    ClearNpcLogic();

    uint logicid = (uint)newArg;
    if (logicid == 0)
      return;

    NpcProperty pro = RCD.NpcProperty((int)logicid);
    if (pro == null)
      return;

    m_NpcLogic.Add(new NpcLogic.ServerNpcLogic_Property(this));

    m_NpcLogic.Add(new NpcLogic.ServerNpcLogic_Death(this));
    m_NpcLogic.Add(new NpcLogic.ServerNpcLogic_Move(this));
    m_NpcLogic.Add(new NpcLogic.ServerNpcLogic_AiSkill(this));

    if (4 == pro.Type || pro.Collision)
    {
      m_NpcLogic.Add(new NpcLogic.ServerNpcLogic_Organ(this));
    }

    if (11 != pro.Type)
    {
      m_NpcLogic.Add(new NpcLogic.ServerNpcLogic_AIStateMachine(this));
    }

    if (m_Started) {
      NpcLogic.ServerNpcLogic_Property logic = GetNpcLogic<NpcLogic.ServerNpcLogic_Property>();
      if (logic != null)
        logic.InitProperty();
    }

    // Life is scaled by 0.001 for the one-shot timer, so a Life of 30000 becomes 30.
    if (pro.Life != 0) {
      TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(pro.Life * 0.001f, TimerLifeEndServerKill);
    }
  }

  void TimerLifeEndServerKill()
  {
    OnServerNpc_KillMe(null);
  }

  void OnServerNpc_KillMe(System.Object arg)
  {
    // Any state other than Normal, including a missing value read as MAX, ignores the request.
    // Otherwise KillBySystem is set so that shutdown does not kill again.
    SceneEntryState state = GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_MAX);

    if (SceneEntryState.SceneEntryState_Normal != state)
      return;

    m_KillBySystem = true;
    OnServerNpc_Die(null);
  }

  void OnServerNpc_Die(System.Object arg)
  {
    // The event argument must be null or a boxed UInt16; null passes 0.
    NpcLogic.ServerNpcLogic_Death npBase = GetNpcLogic<NpcLogic.ServerNpcLogic_Death>();

    if (npBase != null)
      npBase.DoDeathLogic(arg == null ? (UInt16)0 : (UInt16)arg);
  }
}
