namespace Network.MsgDataHolder
{
    /// <summary>
    /// Login replies that the network layer handles itself: the answer to a reconnect login.
    /// </summary>
    public class LoginMsg : TSingleton<LoginMsg>
    {
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(OnReturnReconnectLoginClientCmd, ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.RETURN_RECONNECT_LOGIN_PLAYERCMD_PARA_S);
        }

        /// <summary>
        /// ret 0 accepts the reconnect and the game state is rebuilt; any other value fails it.
        /// </summary>
        private void OnReturnReconnectLoginClientCmd(Message msg)
        {
            ReturnReconnectLoginClientCmd cmd = new ReturnReconnectLoginClientCmd();
            msg.ReadStruct(ref cmd);
            TSingleton<ReConnectSystem>.Me.SetNextReConnState(cmd.ret == 0 ? ReConnState.RebuildGameState : ReConnState.ReConnectFailed);
        }

        /// <summary>
        /// The token the SDK hands over as text goes to the game server as its UTF-8 bytes.
        /// </summary>
        public static byte[] GameServerTokenStringToByte(string token)
        {
            return Utf8Util.Bytes(token);
        }
    }
}
