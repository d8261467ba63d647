/*
 * Sets up every server message handler once; NetworkManager.Create calls RegisterMsgs right after
 * building the manager. RegisterMsgs first registers the heartbeat handler for command
 * (NONE_CLIENTCMD, 200), then calls the registration method of each message group in a fixed
 * order, through TSingleton<T>.Me or the group's own Me. The heartbeat handler logs the arrival
 * and sends the same message back to the server.
 */
using System;
using UnityEngine;

namespace Network
{
    namespace MsgDataHolder
    {
        public static class MsgRegister
        {
            public static void RegisterMsgs()
            {
                RegParseFun();
                TSingleton<LoginMsg>.Me.RegParseFun();
                TSingleton<TimeMsg>.Me.RegParseFun();
                TSingleton<MainPlayerMsg>.Me.RegParseFun();
                TSingleton<MapScreenMsg>.Me.RegParseFun();
                ItemMsg.Me.RegParseFun();
                TSingleton<MoveCommandMsg>.Me.RegParseFunc();
                TSingleton<SkillCommandMsg>.Me.RegParseFun();
                TSingleton<BagMsg>.Me.RegParseFun();
                TSingleton<DeathReliveMsg>.Me.RegParseFun();
                TSingleton<ShopMsg>.Me.RegParseFun();
                ChatMsg.Me.RegParseFun();
                TSingleton<InstanceMsg>.Me.RegParseFun();
                DragonSoulMsg.Me.RegParseFun();
                BattleFieldMsg.Me.RegParseFun();
                GuildMsg.Me.RegParseFun();
                TSingleton<TaskMsg>.Me.RegParseFun();
                TeamMsg.Me.RegParseFun();
                TSingleton<CountryMsg>.Me.RegParseFun();
                TSingleton<RankingListMsg>.Me.RegParseFun();
                MallMsg.Me.RegParseFun();
                TSingleton<ActivityMsg>.Me.RegParseFun();
                TSingleton<ChargeMsg>.Me.RegParseFun();
                TSingleton<ActivationMsg>.Me.RegParseFun();
                TSingleton<TitleMsg>.Me.RegParseFun();
                TSingleton<ShadowMsg>.Me.RegParseFun();
                TSingleton<VipMsg>.Me.RegParseFun();
            }

            /// <summary>
            /// 监听服务器数据（注册服务器消息监听）
            /// </summary>
            private static void RegParseFun()
            {
                // 注册监听服务器的心跳
                Message.RegisterCommandHandler(OnServerHeatBeatPackage,ClientCmdFirstNumber.NONE_CLIENTCMD,200);
            }

            /// <summary>
            /// 接收心跳包，马上发回服务器
            /// </summary>
            /// <param name="msg"></param>
            private static void OnServerHeatBeatPackage(Message msg)
            {
                // DateTime ticks are 100-nanosecond units, so dividing by 1,000,000 logs the time
                // in tenths of a second.
                Debug.Log("Server beat --> " + (DateTime.Now.Ticks / 1000000.0f).ToString());
                // Sends back the received Message object unchanged. PackMessage rebuilds the frame
                // from its first and second bytes, timestamp and buffer, so the reply carries the
                // same command id.
                NetworkManager.Me.Send(msg);
            }
        }
    }
}
