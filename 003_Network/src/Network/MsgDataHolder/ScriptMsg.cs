/*
 * Handles three script commands by acting on the local player's EntityBaseComponent. Cancel sets
 * SelectedEntity to 0, a click sets it to the clicked entity's id, and a say message raises
 * ProcessSayScriptMsg with the parsed message. If no player component is found, each message is
 * dropped.
 */
using System;

using Network;

namespace Network.MsgDataHolder
{
    class ScriptMsg : TSingleton<ScriptMsg>
    {
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(ParseSayMsgScriptClientCmd, ClientCmdFirstNumber.SCRIPT_CLIENTCMD, script_command.SAYMSG_SCRIPT_CLIENTCMD_S);
            Message.RegisterCommandHandler(ParseClickEntityScriptClientCmd, ClientCmdFirstNumber.SCRIPT_CLIENTCMD, script_command.CLICK_ENTITY_SCRIPT_CLIENTCMD_CS);
            Message.RegisterCommandHandler(ParseCancelSelectMeScriptClientCmd, ClientCmdFirstNumber.SCRIPT_CLIENTCMD, script_command.CANCEL_SELECTME_SCRIPT_CLIENTCMD_CS);
        }

        void ParseCancelSelectMeScriptClientCmd(Message msg)
        {

            // This command carries no body, so nothing is read from msg.
            EntityBaseComponent com =  EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (com)
            {
                // The zero is typed as UInt64 rather than int.
                com.SetProperty("SelectedEntity", (UInt64)0);
            }
        }

        void ParseClickEntityScriptClientCmd(Message msg)
        {
            ClickEntityScriptClientCmd sayTo = new ClickEntityScriptClientCmd();
            msg.ReadStruct<ClickEntityScriptClientCmd>(ref sayTo);

            EntityBaseComponent com = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (com)
            {
                com.SetProperty("SelectedEntity", sayTo.entity.GetEntityID());
            }
        }

        void ParseSayMsgScriptClientCmd(Message msg)
        {
            SayMsgScriptClientCmd sayTo = new SayMsgScriptClientCmd();
            // The message reads itself with ReadFromMessage instead of the reflection-based
            // ReadStruct.
            sayTo.ReadFromMessage(msg);

            EntityBaseComponent com =  EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (com)
            {
                com.TriggerEvent((int)EntityEvent.ProcessSayScriptMsg, sayTo);
            }
        }

    }
}
