/// <summary>
/// Static helpers that send instance entry and exit requests and dragon soul lookups, choosing
/// between server-run and client-run instances. RequestIntoInstance defers behind a confirmation
/// dialog while matchmaking is active and keeps the pending id in DelayIntoInsId; otherwise
/// _RequestIntoInstance reads the instance table and sends one of two entry commands.
/// </summary>
public static class InstanceUtil
{
    /// <summary>
    /// Set while the matchmaking dialog is pending; the dialog's cancel callback resets it to 0,
    /// and its confirm callback is QueuePanel.Me.FinishQueue.
    /// </summary>
    public static uint DelayIntoInsId = 0;
    
    public static void RequestIntoInstance(uint instanceId)
    {
        if (QueuePanel.Me.IsInMatch)
        {
            DelayIntoInsId = instanceId;
            NoticeDialogPanel.Me.ShowNoticeDialog(Localization.Get("ChatChannelTips"), Localization.Get("Queue_IntoTips"), QueuePanel.Me.FinishQueue,
                () => { DelayIntoInsId = 0; });
        }
        else
        {
            _RequestIntoInstance(instanceId);
        }
    }

    static void WaitForAutoMatchEnd()
    {

    }

    static void _RequestIntoInstance(uint instanceId)
    {
        // The id is narrowed to ushort for the lookup, so values above 65535 wrap (65536 looks up
        // 0); an unknown id sends nothing.
        InstanceEntry insCfg = RCD.InstanceEntry((ushort)instanceId);
        if(insCfg == null) return;

        // 0 sends the server-instance request with the full uint map id; any other value sends the
        // client-instance request with the ushort id and preloads the begin and end opera
        // timelines when they exist.
        if (insCfg.CanBeClientInstance == 0)
        {
            RequestIntoInstanceClientCmd cmd = default(RequestIntoInstanceClientCmd);
            cmd.map_id = instanceId;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (int)instance_command.REQUEST_INTO_INSTANCE_CLIENTCMD_C, cmd);
        }
        else
        {
            RequestIntoClientInstance cmd = default(RequestIntoClientInstance);
            cmd.instance_id = (ushort)instanceId;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (int)instance_command.REQUEST_INTO_CLIENT_INSTANCE_C, cmd);

            OperaEntry oe = RCD.OperaEntry(insCfg.BeginOpera);
            if (null != oe)
            {
                SDTimelineProto proto = TSingleton<SDOperaSystem>.Me.findTimelineProto(oe.Name);
                if (null != proto)
                {
                    SDTimelineProto.Preload(proto);
                }
            }

            oe = RCD.OperaEntry(insCfg.EndOpera);
            if (null != oe)
            {
                SDTimelineProto proto = TSingleton<SDOperaSystem>.Me.findTimelineProto(oe.Name);
                if (null != proto)
                {
                    SDTimelineProto.Preload(proto);
                }
            }
        }
    }

    public static void ExitInstance()
    {
        ExitInstanceClientCmd cmd = default(ExitInstanceClientCmd);
        Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, (int)instance_command.EXIT_INSTANCE_CLIENTCMD_C, cmd);

        // The exit command above is always sent; a running client instance is then either reported
        // as cancelled if it is before the finish step, or destroyed and the player returned to
        // the city.
        if (null != ServerSingleInstance.GameInstance.Me)
        {
            if (ServerSingleInstance.GameInstance.Me.Step < FBStatusStep.BATTLE_FINISH_FB_STEP)
            {
                ServerSingleInstance.GameInstance.Me.SendInstanceEnd(ClientInstanceResult.ClientInstanceResult_Failed_Cancel);
            }
            else
            {
                ServerSingleInstance.GameInstance.Me.Destroy();
                ServerSingleInstance.GameInstance.ReturnToCity();
            }
        }
    }

    public static Score GetInstanceScore(ushort instanceId)
    {
        InstanceInfo info = TSingleton<InstanceAreaInfo>.Me.GetInstanceInfo(instanceId);
        if(info != null)
        {
            return info.score;
        }

        // Instances without recorded info report InstanceScore_None.
        return Score.InstanceScore_None;
    }

    /// <summary>
    /// 发送查看龙魂信息
    /// </summary>
    /// <param name="soulId"></param>
    public static void RequestDragonSoulTranslate(ushort soulId)
    {
        // Id 0 is rejected and nothing is sent.
        if(soulId == 0) return;

        TranslateDragonSoulInfoClientCmd cmd = new TranslateDragonSoulInfoClientCmd();
        cmd.id = soulId;
        // Outside a client game instance the request goes to the server; inside one it is raised
        // as an entity event on the local player.
        if ( ServerSingleInstance.GameInstance.Me == null )
        {
            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD,
                (int)dragon_soul_command.TRANSLATE_DRAGON_SOUL_CLIENTCMD_S, cmd);
        }
        else
        {
            //调用lua服务器接口
            EntityUtil.TriggerEntityEvent(EntityManager.Me.GetPlayerId(), (int)EntityEvent.OnGetDragonSoul, soulId);
            
        }
    }
}
