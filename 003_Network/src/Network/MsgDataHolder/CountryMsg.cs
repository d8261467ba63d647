/*
 * Applies camp changes sent by the server to player and NPC entities. RegParseFun binds two
 * handlers in the camp group. Each handler decodes a struct, builds the entity id from an entry
 * type and the id in the message, and writes the camp into that entity's "Country" value. The
 * single instance comes from the TSingleton base rather than from a field of its own.
 */
using Network;

namespace Network.MsgDataHolder
{
    class CountryMsg : TSingleton<CountryMsg>
    {
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnUpdateCampClientCmd,       ClientCmdFirstNumber.CAMP_CLIENTCMD, camp_command.UPDATE_CAMP_CS);
            Message.RegisterCommandHandler(OnUpdateNpcCampClientCmd,    ClientCmdFirstNumber.CAMP_CLIENTCMD, camp_command.UPDATE_NPC_CAMP_CS);
        }

        private void OnUpdateCampClientCmd(Message msg)
        {
            UpdateCampClientCmd value = default(UpdateCampClientCmd);
            msg.ReadStruct<UpdateCampClientCmd>(ref value);
            // The message id is combined with the player entry type, while the NPC handler uses
            // the NPC type for its id.
            ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, value.pid);
            EntityBaseComponent entityComp = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityId);
            // The component is tested through its boolean conversion, so when no component is
            // found for the id, the camp change is dropped.
            if (entityComp)
            {
                entityComp.SetValueT<Country>("Country", (Country)value.camp);
            }
        }

        private void OnUpdateNpcCampClientCmd(Message msg)
        {
            UpdateNpcCampClientCmd value = default(UpdateNpcCampClientCmd);
            msg.ReadStruct<UpdateNpcCampClientCmd>(ref value);
            ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, value.npc_id);
            EntityBaseComponent entityComp = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityId);
            if (entityComp)
            {
                entityComp.SetValueT<Country>("Country", (Country)value.camp);
            }
        }
    }
}
