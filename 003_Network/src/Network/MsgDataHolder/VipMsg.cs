/*
 * Binds two membership messages and writes their data into entity properties. The info message
 * fills the main player's level, time, revive counts and hook-on count. The state message sets
 * IsVip on whichever player entity it names. RegParseFun must run before these messages arrive, or
 * they have no handler.
 */
using System;

namespace Network.MsgDataHolder
{
    internal class VipMsg : TSingleton<VipMsg>
    {
        public void RegParseFun()
        {
            // Binds the membership info and state handlers to sub-ids 1 and 5 of the membership
            // command group.
            Message.RegisterCommandHandler(new Network.NetworkMessageParseCommand(OnVIPInfoClientCmd), ClientCmdFirstNumber.VIP_CLIENTCMD, vip_command.VIP_INFO_CLIENTCMD_S);
            Message.RegisterCommandHandler(new Network.NetworkMessageParseCommand(OnStateVIPClientCmd), ClientCmdFirstNumber.VIP_CLIENTCMD, vip_command.STATE_VIP_CLIENT_S);
        }

        private void OnVIPInfoClientCmd(Message msg)
        {
            VIPInfoClientCmd vip_info = new VIPInfoClientCmd();
            msg.ReadStruct(ref vip_info);

            // Info that arrives before the main player exists is dropped.
            EntityComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null == player)
                return;

            //到此处成功接收到所有信息，开始转移到保护对象中
            // Stored as the uint the player component starts them with and the screens read.
            player.SetAddProperty("VipLevel", (uint)vip_info.vip_level);
            player.SetAddProperty("VipTime", vip_info.vip_time);
            // The local clock is stamped only when a nonzero time comes in, so a zero time keeps
            // the earlier record.
            if (0 != vip_info.vip_time)
            {
                player.SetAddProperty("VipTime_record", (ulong)System.DateTime.Now.Ticks);//vip时间记录.
            }

            player.SetAddProperty("VipReliveCount", (uint)vip_info.relive_origin);
            player.SetAddProperty("VipReliveCount_Dup", (uint)vip_info.relive_origin_dup);
            player.SetAddProperty("VipHookOnTimes", (uint)vip_info.hook_on_times);
        }

        private void OnStateVIPClientCmd(Message msg)
        {
            StateVIPClientCmd vip_msg = new StateVIPClientCmd();
            msg.ReadStruct(ref vip_msg);
            // The server's player id becomes a client entity id, and a player not present on this
            // client is skipped.
            ulong entryId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, vip_msg.player_thisid);

            EntityComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entryId);
            if (entity)
                entity.SetAddProperty("IsVip", vip_msg.isVIP);

        }
    }
}
