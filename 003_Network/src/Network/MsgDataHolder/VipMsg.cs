using System;

namespace Network.MsgDataHolder
{
    /// <summary>
    /// Singleton that maps membership messages onto entity properties. RegParseFun must run before
    /// these messages arrive.
    /// </summary>
    internal class VipMsg : TSingleton<VipMsg>
    {
        public void RegParseFun()
        {
            // Binds the membership state handler to sub-id 5 of the membership command group.
            Message.RegisterCommandHandler(new Network.NetworkMessageParseCommand(OnStateVIPClientCmd), ClientCmdFirstNumber.VIP_CLIENTCMD, vip_command.STATE_VIP_CLIENT_S);
        }

        private void OnVIPInfoClientCmd(object arg)
        {
            VIPInfoClientCmd vip_info = (VIPInfoClientCmd)arg;

            EntityComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null == player)
                return;

            //到此处成功接收到所有信息，开始转移到保护对象中
            player.SetAddProperty("VipLevel", vip_info.vip_level);
            player.SetAddProperty("VipTime", vip_info.vip_time);
            // The local tick stamp is written only when a nonzero time arrives, so a zero time
            // keeps the previous record.
            if (0 != vip_info.vip_time)
            {
                player.SetAddProperty("VipTime_record", (ulong)System.DateTime.Now.Ticks);//vip时间记录.
            }

            player.SetAddProperty("VipReliveCount", vip_info.relive_origin);
            player.SetAddProperty("VipReliveCount_Dup", vip_info.relive_origin_dup);
            player.SetAddProperty("VipHookOnTimes", vip_info.hook_on_times);
        }

        private void OnStateVIPClientCmd(object arg)
        {
            StateVIPClientCmd vip_msg = (StateVIPClientCmd)arg;
            // The server sends a raw player id, which must be wrapped as a player entry id before
            // lookup.
            ulong entryId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, vip_msg.player_thisid);

            EntityComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entryId);
            // A player who is not on screen has no entity, so the state is dropped.
            if (entity)
                entity.SetAddProperty("IsVip", vip_msg.isVIP);

        }
    }
}
