/*
 * Handles title messages from the server. The full-list reply fills the main player's title list
 * and current title id and refreshes SocialPanel if it is open. A state change sets RoleTitleId on
 * whichever player entity it names, but refreshes SocialPanel only when that entity is the main
 * player. RegParseFun must run before these messages arrive.
 */
using UnityEngine;

namespace Network
{
    namespace MsgDataHolder
    {
        class TitleMsg : TSingleton<TitleMsg>
        {
            //! 消息解析函数
            public void RegParseFun()
            {
				Message.RegisterCommandHandler(this.OnRetAllTitleClientCmd, 
				    ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.RET_ALL_TITLE_CLIENTCMD_S);
				Message.RegisterCommandHandler(this.OnStateTitleClientCmd, 
                    ClientCmdFirstNumber.TITLE_CLIENTCMD, title_command.STATE_TITLE_CLIENT_S);
            }

            private void OnRetAllTitleClientCmd(Message msg)
            {
				MainPlayerLogicDataSetComponent logicComp =
					EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent> ();
                // Returns before the message is read when there is no main player component, so
                // the title list is lost.
                if (null == logicComp) return;

				RetAllTitleClientCmd cmd = new RetAllTitleClientCmd();
				msg.ReadClass(cmd);

				logicComp.FillRoleTitleList (cmd.titles);
				logicComp.SetValueT<uint>("RoleTitleId", cmd.current_title_id);
				if (SocialPanel.Me)
				{
					SocialPanel.Me.UpdateTitleList();
				}
            }

            private void OnStateTitleClientCmd(Message msg)
            {
                StateTitleClientCmd cmd;
                cmd = default(StateTitleClientCmd);
                msg.ReadStruct<StateTitleClientCmd>(ref cmd);

				EntityBaseComponent playerBaseComp = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (
					EntityUtil.MakeEntityID (SceneEntryType.SceneEntry_Player, cmd.player_id));
				// An update for a player entity not present on the client is dropped.
				if(null == playerBaseComp) return;
				playerBaseComp.SetValueT<uint>("RoleTitleId", cmd.select_id);
				// Other players' titles change silently; the panel refreshes only for the main
				// player.
				if (playerBaseComp.IsMainPlayer && SocialPanel.Me)
				{
					SocialPanel.Me.UpdateTitleList();
				}
            }
        }
    }
}
