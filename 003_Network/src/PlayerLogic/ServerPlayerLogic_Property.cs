/*
 * Resets the player's fight data and HP on the damage component each time the global
 * OnServerGameInstanceActive event fires; the handler is registered in the constructor and removed
 * in destroy.
 */
using UnityEngine;

namespace PlayerLogic
{
    public class ServerPlayerLogic_Property : ServerPlayerLogic
    {
        public ServerPlayerLogic_Property(EntityPlayerServerLogicComponent player):base(player)
        {
            UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnServerGameInstanceActive, OnServerGameInstanceActive);
        }

        public override void destroy()
        {
            base.destroy();
            UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.OnServerGameInstanceActive, OnServerGameInstanceActive);
        }

        void OnServerGameInstanceActive(object arg)
        {
            InitProperty();
        }

        public void InitProperty()
        {
            EntityClientDamageComponent entityClientdamageComponent = m_Player.GetComponent<EntityClientDamageComponent>();
            // A player without the damage component is skipped.
            if(null != entityClientdamageComponent)
            {
                entityClientdamageComponent.ResetFightData();
                entityClientdamageComponent.ResetHpValue();
            }
        }
    }
}
