/*
 * Keeps an estimate of server game time. When the server's game-time command arrives,
 * ParseGameTime stores the server value together with the local Util.systemTime, and
 * GetServerTimeInSec adds the local time elapsed since then. The same command carries a temporary
 * id that is handed to ReConnectSystem as its reconnect key. RegParseFun must run, from
 * MsgRegister, before any time command arrives. The other three registered commands are handled
 * with empty bodies.
 */
using UnityEngine;
namespace Network {
    namespace MsgDataHolder 
    {
        public class TimeMsg:TSingleton<TimeMsg>
        { //时间行为
            #region 声明
            //获得服务器时间
            private ulong m_SyncServerGameTime = 0; //同步过来的服务器时间
            private double m_SyncServerGameTimeStart = 0;   //获得服务器的游戏时间时，记录本地时间
            
            #endregion
        
            #region 客户端接收服务器
            /// <summary>
            /// 获得服务器时间
            /// </summary>
            /// <returns></returns>
            public ulong GetServerTimeInSec()
            {
                // Returns 0 until the first sync. For example, a sync of 1000 taken at local time
                // 50.0 and read at 57.6 gives 1000 + 7, because the cast drops the fraction.
                if ( 0 == m_SyncServerGameTime )
                    return 0;    
                return m_SyncServerGameTime + (ulong)(Util.systemTime - m_SyncServerGameTimeStart);
            }
        
            public System.DateTime GetServerTime()
            {
                System.DateTime time = new System.DateTime();
                // The cast to uint keeps only the low 32 bits of the estimate before conversion;
                // before any sync it converts 0.
                Util.GreenwichSecond_2_DataTime((uint)this.GetServerTimeInSec(), ref time);
                return time;
            }
            
            public void RegParseFun()
            {
                //解析-接收服务器返回的时间
                Message.RegisterCommandHandler(ParseGameTime, ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.GAMETIME_TIMER_CLIENTCMD_PARA);
        
                //请求服务器当前时间
                Message.RegisterCommandHandler(ParseReQuestGameTime, ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.REQUEST_PLAYER_GAMETIME_TIMER_CLIENTCMD_PARA);
                Message.RegisterCommandHandler(ParsePlayerGameTime, ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.PLAYER_GAMETIME_TIMER_CLIENTCMD_PARA);
                Message.RegisterCommandHandler(ParseReqClientMAC, ClientCmdFirstNumber.TIME_CLIENTCMD, time_command.REQUEST_CLIENTMAC_TIME_CLIENTCMD_S);
            }
        
            /// <summary>
            /// 解析并记录服务器的时间
            /// </summary>
            /// <param name="message"></param>
            private void ParseGameTime(Message message)
            {
                // Overwrites both the server value and its local timestamp on every arrival, so
                // each new sync replaces the old estimate rather than averaging with it.
                GameTimeTimerClientCmd cmd = new GameTimeTimerClientCmd();
                message.ReadStruct<GameTimeTimerClientCmd>(ref cmd);
                m_SyncServerGameTime = cmd.game_time;
                m_SyncServerGameTimeStart = Util.systemTime;
        
                TSingleton<ReConnectSystem>.Me.SetReConnKey(cmd.tmp_id);
            }
        
            private void ParseReQuestGameTime(Message message)
            {
            }
        
            private void ParsePlayerGameTime(Message message)
            {
            }
            
            private void ParseReqClientMAC(Message message)
            {
            }
            #endregion
        }
    }
}
