/*
 * Base for NPC logic pieces: it keeps the owning component, and destroy does nothing unless
 * overridden.
 */
using UnityEngine;

namespace NpcLogic {
  public class ServerNpcLogic {
    protected EntityNpcServerLogicComponent m_Npc;
    public ServerNpcLogic(EntityNpcServerLogicComponent npc) {
      m_Npc = npc;
    }
    /*
	   * virtual function for logic destory
	   */
    public virtual void destroy() { }
  }
}
