/*
 * Keeps the server-side behaviour pieces of a player as a list of ServerPlayerLogic objects.
 * OnInit adds the property, death, move and PK pieces, and other code can add, fetch or remove
 * pieces by exact runtime type. Shutdown and Unity destruction both destroy and clear the list;
 * the second call finds it empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EntityPlayerServerLogicComponent : EntityComponent {

  List<PlayerLogic.ServerPlayerLogic> m_PlayerLogic = new List<PlayerLogic.ServerPlayerLogic>();

  public T GetPlayerLogic<T>() where T : PlayerLogic.ServerPlayerLogic {
    System.Type targetType = typeof(T);
    foreach (PlayerLogic.ServerPlayerLogic logic in m_PlayerLogic) {
      if (logic.GetType() == targetType)
        return logic as T;
    }
    return null;
  }

  void ClearPlayerLogic()
  {
    m_PlayerLogic.ForEach(delegate(PlayerLogic.ServerPlayerLogic logic) {
      logic.destroy();
    });
    m_PlayerLogic.Clear();
  }

  public void AddPlayerLogic(PlayerLogic.ServerPlayerLogic logic)
  {
    if (logic == null)
      return;

    m_PlayerLogic.Add(logic);
  }

  public void RemovePlayerLogic<T>() where T : PlayerLogic.ServerPlayerLogic
  {
    System.Type targetType = typeof(T);

    // Only the first exact-type match is removed and destroyed; the break keeps the foreach from
    // reading the changed list.
    foreach (PlayerLogic.ServerPlayerLogic logic in m_PlayerLogic) {
      if (logic.GetType() == targetType) {
        m_PlayerLogic.Remove(logic);
        logic.destroy();
        break;
      }
    }
  }

  public override void OnInit()
  {
    m_PlayerLogic.Add(new PlayerLogic.ServerPlayerLogic_Property(this));
    m_PlayerLogic.Add(new PlayerLogic.ServerPlayerLogic_Death(this));
    m_PlayerLogic.Add(new PlayerLogic.ServerPlayerLogic_Move(this));
    m_PlayerLogic.Add(new PlayerLogic.ServerPlayerLogic_PkEntry(this));
  }

  public override void OnShutDown() {
    base.OnShutDown();
    ClearPlayerLogic();
  }

  void OnDestroy() {
    ClearPlayerLogic();
  }
}
