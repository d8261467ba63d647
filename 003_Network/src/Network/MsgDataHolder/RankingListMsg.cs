/*
 * Registers one ranking handler, which reads the reply with its own ReadMessage and passes it to
 * RankListPanel only if that panel exists.
 */
using Network;

namespace Network.MsgDataHolder
{
    class RankingListMsg : TSingleton<RankingListMsg>
    {
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnRetRankDataClientCmd, ClientCmdFirstNumber.RANKING_CLIENTCMD, ranking_command.RET_RANKING_CLIENTCMD_S);
        }
        public void OnRetRankDataClientCmd(Message msg)
        {
            RetRankingClientCmd ret = new RetRankingClientCmd();
            ret.ReadMessage(msg);
            if (RankListPanel.Me != null)
                RankListPanel.Me.OnRetRankData(ret);
        }
    }
}
