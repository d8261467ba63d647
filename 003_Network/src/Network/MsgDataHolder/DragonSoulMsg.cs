/*
 * Receives dragon-soul replies from the server and passes each one to the game state or UI panel
 * that handles it. RegParseFun registers one handler per dragon_soul_command subcode under
 * DRAGON_SOUL_CLIENTCMD. Each handler deserializes the message into its command type and forwards
 * it. The translation start and end handlers share the player's "DragsoulTransId" value: start
 * stores base_id there, and end only resets the state when its base_id matches. Every call into a
 * UI panel first checks that the panel singleton is not null, so a reply that arrives while the
 * panel is closed is skipped.
 */
namespace Network.MsgDataHolder
{
    class DragonSoulMsg
    {
        /// <summary>
        /// Backing field for Me; it stays null until Me is first read.
        /// </summary>
        static private DragonSoulMsg ms_instance;
        /// <summary>
        /// Builds the instance on first access and returns the same one after that.
        /// </summary>
        static public DragonSoulMsg Me
        {
            get
            {
                if (null == ms_instance)
                {
                    ms_instance = new DragonSoulMsg();
                }
                return ms_instance;
            }
        }

        /// <summary>
        /// Handlers exist only once this has run, so it must be called before any dragon-soul reply
        /// arrives.
        /// </summary>
        public void RegParseFun()
        {
            Message.RegisterCommandHandler(RetDragonSoulInfomsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_INFO_DRAGON_SOUL_CLIENTCMD_S);
            Message.RegisterCommandHandler(RetDragonSoulChangemsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_TRANSLATE_DRAGON_SOUL_CLIENTCMD_S);
            Message.RegisterCommandHandler(RetDragonSoulCdmsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.START_CD_DRAGON_SOUL_CLIENTCMD_S);
            Message.RegisterCommandHandler(RetDragonSoulChangeEndmsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.END_TRANSLATE_DRAGON_SOUL_CLIENTCMD_S);

            Message.RegisterCommandHandler(RetDragonSoulMergeMaterialResultMsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_S);

            Message.RegisterCommandHandler(RetDragonFragmentShopInfoMsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_DRAGON_FRAGMENT_SHOP_INFO_CLIENTCMD_S);
            Message.RegisterCommandHandler(RetSacrificeDragonThingsMsg, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_SACRIFICE_DRAGON_THINGS_CLIENTCMD_S);

            Message.RegisterCommandHandler(OnRetDragonBookEatBook, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_DRAGON_BOOK_EAT_BOOK_CLIENTCMD_S);
            Message.RegisterCommandHandler(OnRetDragonBookOnDragonEatBook, ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.RET_DRAGON_BOOK_ON_DRAGON_EAT_BOOK_CLIENTCMD_C);
        }


        void RetDragonSoulInfomsg(Message msg)
        {
            RetDragonSoulInfoClientCmd cmd = new RetDragonSoulInfoClientCmd();
            // This reply is read through the command's own ReadFromMessage, not ReadStruct like
            // the other handlers.
            cmd.ReadFromMessage(msg);

            if (TSingleton<DragonSoulManager>.Me != null)
            {
                TSingleton<DragonSoulManager>.Me.ParseRetDragonSoulInfoClientCmd(cmd);
            }
        }

        void RetDragonSoulChangemsg(Message msg)
        {
            RetTranslateDragonSoulInfoClientCmd cmd = new RetTranslateDragonSoulInfoClientCmd();
            msg.ReadStruct<RetTranslateDragonSoulInfoClientCmd>(ref cmd);
            DoRetTranslateDragonSoulInfoClientCmd(cmd);
        }

        /// <summary>
        /// Public, so a command that was not read from a message here can be applied the same way.
        /// </summary>
        public void DoRetTranslateDragonSoulInfoClientCmd(RetTranslateDragonSoulInfoClientCmd cmd)
        {
            // Turns the server's player_id into a scene entity id of player type. If no such
            // entity is loaded, the update is dropped.
            ulong PlayerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.player_id);
            EntityBaseComponent playerbase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(PlayerId);
            if (null == playerbase)
            {
                return;
            }

            // The local player keeps its translation id in DragonSoulManager and updates the
            // fighting panel. Any other player keeps it in its RobotDragonSoulManageComponent.
            if (playerbase.IsMainPlayer)
            {
                if (TSingleton<DragonSoulManager>.Me != null)
                {
                    TSingleton<DragonSoulManager>.Me.TransThisId = cmd.this_id;
                }
                // The end handler compares against this stored base_id, so it must be written when
                // translation starts.
                playerbase.SetValueT<uint>("DragsoulTransId", cmd.base_id);
                if (FightingPanel.Me != null)
                {
                    FightingPanel.Me.SetDragonTranslate(cmd.this_id);
                    // The dragon-soul view is hidden while translated, and the end handler shows
                    // it again.
                    FightingPanel.Me.ShowOrHideDragonSoulView(false);
                }
            }
            else
            {
                RobotDragonSoulManageComponent playersoul =
                       EntityManager.Me.GetEntityComponent<RobotDragonSoulManageComponent>(PlayerId);
                if (null != playersoul)
                {
                    playersoul.TransThisId = cmd.this_id;
                }
                playerbase.SetValueT<uint>("DragsoulTransId", cmd.base_id);
            }
        }

        void RetDragonSoulChangeEndmsg(Message msg)
        {
            EndTranslateDragonSoulInfoClientCmd cmd = new EndTranslateDragonSoulInfoClientCmd();
            msg.ReadStruct<EndTranslateDragonSoulInfoClientCmd>(ref cmd);
            DoEndTranslateDragonSoulInfoClientCmd(cmd);
        }

        /// <summary>
        /// Public counterpart to the start handler; it undoes the state that
        /// DoRetTranslateDragonSoulInfoClientCmd set.
        /// </summary>
        public void DoEndTranslateDragonSoulInfoClientCmd(EndTranslateDragonSoulInfoClientCmd cmd)
        {
            ulong PlayerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, cmd.player_id);
            EntityBaseComponent playerbase = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(PlayerId);
            if (null == playerbase)
            {
                return;
            }
            // The stored value reads as 0 when unset, and the reset only happens when the base ids
            // match. For example, with 5 stored, an end for base_id 3 changes nothing and the
            // current translation stays active.
            if (playerbase.GetValueT<uint>("DragsoulTransId", 0) == cmd.base_id)
            {
                playerbase.SetValueT<uint>("DragsoulTransId", 0);
                // Only the local player's panel and manager are reset; other players only have
                // their stored id cleared above.
                if (FightingPanel.Me != null && playerbase.IsMainPlayer)
                {
                    FightingPanel.Me.CancelDragonChange(cmd.this_id);
                    FightingPanel.Me.ShowOrHideDragonSoulView(true);  
                    if (TSingleton<DragonSoulManager>.Me != null)
                    {
                        TSingleton<DragonSoulManager>.Me.TransThisId = 0;
                    }
                }
           }
        }

        void RetDragonSoulCdmsg(Message msg)
        {
            StartCDDragonSoulInfoClientCmd cmd = new StartCDDragonSoulInfoClientCmd();
            msg.ReadStruct<StartCDDragonSoulInfoClientCmd>(ref cmd);
            DoStartCDDragonSoulInfoClientCmd(cmd);
        }

        public void DoStartCDDragonSoulInfoClientCmd(StartCDDragonSoulInfoClientCmd cmd)
        {
            // Three cooldown times, one for each dragon-soul slot, are stored in the manager
            // before the panel is refreshed.
            TSingleton<DragonSoulManager>.Me.SetDragonSoulCDTime(cmd.dragon_soul_1_cd_time,
                 cmd.dragon_soul_2_cd_time, cmd.dragon_soul_3_cd_time);
            if (FightingPanel.Me != null)
            {
                // Called with no arguments, so it runs after the times above are stored.
                FightingPanel.Me.SetDragonCdTime();
            }
        }

        void RetDragonSoulMergeMaterialResultMsg(Message msg)
        {
            RetComposeDragonSoulStoneClientCmd cmd = new RetComposeDragonSoulStoneClientCmd();

            msg.ReadStruct<RetComposeDragonSoulStoneClientCmd>(ref cmd);
        }

        void RetDragonFragmentShopInfoMsg(Message msg)
        {
            RetDragonFragmentShopInfo cmd = new RetDragonFragmentShopInfo();

            // ReadClass fills the existing object in place, unlike the ReadStruct calls that fill
            // a struct through ref.
            msg.ReadClass(cmd);

            if (DragonSoulRecyclePanel.Me != null)
            {
                DragonSoulRecyclePanel.Me.RetDragonFragmentShopInfo(cmd);
            }
        }

        void RetSacrificeDragonThingsMsg(Message msg)
        {
            RetSacrificeDragonThings cmd = new RetSacrificeDragonThings();

            msg.ReadStruct<RetSacrificeDragonThings>(ref cmd);

            if (DragonSoulRecyclePanel.Me != null)
            {
                DragonSoulRecyclePanel.Me.RetSacrificeDragonThings(cmd);
            }
        }

        void OnRetDragonBookEatBook(Message msg)
        {
            RetDragonBookEatBook cmd = new RetDragonBookEatBook();
            msg.ReadStruct<RetDragonBookEatBook>(ref cmd);
            if (OperateDragonSkillPanel.Me != null)
            {
                // The command struct is passed by ref, so the panel reads the struct held here
                // instead of receiving a copy.
                OperateDragonSkillPanel.Me.OnRetDragonBookEatBook(ref cmd);
            }
        }

        void OnRetDragonBookOnDragonEatBook(Message msg)
        {
            RetDragonBookOnDragonEatBook cmd = new RetDragonBookOnDragonEatBook();
            msg.ReadStruct<RetDragonBookOnDragonEatBook>(ref cmd);
            if (OperateDragonSkillPanel.Me != null)
            {
                OperateDragonSkillPanel.Me.OnRetDragonBookOnDragonEatBook(ref cmd);
            }
        }
    }

}
