/*
 * Plays the server's login and character-select side for offline play. LoadConfig fills the
 * character list from a JSON file. MsgReceiverRegister binds five handlers to GameServerSimulator.
 * The version check answers with a fixed login failure, and the login request sends the list. Name
 * checks pass, creation appends a character and resends the list, and selection puts the chosen
 * character on its map and reports the step. The list is shared by every handler and must be
 * loaded before a login request, which otherwise only logs an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Network;

/// <summary>
/// 单机模拟--登录等模块
/// </summary>
class SingleSimulateLogin : TSingleton<SingleSimulateLogin>
{
    /// <summary>
    /// These are the characters offered at login; new ones are appended, and their ids come from
    /// the largest one seen.
    /// </summary>
    public List<SinglePlayerData> m_SinglePlayerData = new List<SinglePlayerData>();

    /// <summary>
    /// 载入配置信息
    /// </summary>
    public IEnumerator LoadConfig()
    {
        //清空原列表信息
        m_SinglePlayerData.Clear();

        //从文件中读取玩家配置列表
        WWW www = new WWW(ResManager.WWW_Path("single_simulate/SinglePlayerData.json"));
        // The coroutine waits for the read; an empty result leaves the list cleared.
        yield return www;
        if (www.bytes.Length != 0)
        {
            string error = RecordJson.ReadFromJsonMem0<SinglePlayerData>(www.bytes, m_SinglePlayerData);
            Debug.LogError(error);
        }
    }

    /// <summary>
    /// 消息接收者注册
    /// </summary>
    public void MsgReceiverRegister()
    {
        //仅服务器会计算其MD5值,此处只用返回登录失败即可
        TSingleton<GameServerSimulator>.Me.RegisterSimulationHandler(OnPlayerVerifyVerCmd, ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_VERIFY_VER_PARA_C);
        //登录成功，发送当前玩家的信息
        TSingleton<GameServerSimulator>.Me.RegisterSimulationHandler(OnPlayerRequestLoginCmd, ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.PLAYER_REQUEST_LOGIN_PARA_C);
        //选择玩家进入游戏世界，发送玩家初始化数据
        TSingleton<GameServerSimulator>.Me.RegisterSimulationHandler(OnPlayerSelectClientCmd, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.PLAYER_SELECT_CLIENTCMD_C);
        //创建新角色: 名字检查, 创建
        TSingleton<GameServerSimulator>.Me.RegisterSimulationHandler(OnCheckNameSelectClientCmd, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.CHECKNAME_SELECT_CLIENTCMD_C);
        // Creation and selection arrive as separate messages, so a new character is only in the
        // list until the next LoadConfig clears it.
        TSingleton<GameServerSimulator>.Me.RegisterSimulationHandler(OnCreateSelectClientCmd, ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.CREATE_SELECT_CLIENTCMD_C);
    }

    /// <summary>
    /// Every name is free here: the check comes back with err_code 0.
    /// </summary>
    private void OnCheckNameSelectClientCmd(Network.Message msg)
    {
        CheckNameSelectClientCmd cmd = new CheckNameSelectClientCmd();
        msg.ReadClass(cmd);
        cmd.err_code = 0;
        // The reply reuses the request's command id and object, so every field except err_code
        // echoes what the client sent.
        TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.CHECKNAME_SELECT_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// A new player's character starts at level 1 in the first battle, at its birth point; the
    /// list is sent again with it last.
    /// </summary>
    private void OnCreateSelectClientCmd(Network.Message msg)
    {
        CreateSelectClientCmd cmd = new CreateSelectClientCmd();
        msg.ReadClass(cmd);
        // The first battle map must have a scene config with a birth region, since its result is
        // used directly.
        RegionDef birth = TSingleton<NpcConfigManager>.Me.GetSceneConfig(FirstBattleSystem.FirstBattleMapId).GetFirstBirthRegion();
        SinglePlayerData player = new SinglePlayerData();
        foreach (SinglePlayerData e in m_SinglePlayerData)
            player.charid = Math.Max(player.charid, e.charid + 1);
        player.name = Utf8Util.String(cmd.data.name);
        player.role = cmd.data.role;
        player.sex = cmd.data.sex;
        player.level = 1;
        player.mapid = FirstBattleSystem.FirstBattleMapId;
        player.x = birth.x;
        player.y = birth.y;
        player.z = birth.z;
        m_SinglePlayerData.Add(player);
        // Reusing the login handler is how the list goes back, and that handler does not read the
        // incoming message.
        OnPlayerRequestLoginCmd(msg);
    }

    /// <summary>
    /// 登录户名密码验证消息
    /// </summary>
    private void OnPlayerVerifyVerCmd(Network.Message msg)
    {
        ServerReturnLoginFailedCmd cmd = new ServerReturnLoginFailedCmd();
        // Every version check is answered with this fixed failure code.
        cmd.ret_code = 21;
        TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.LOGIN_CLIENTCMD, login_command.SERVER_RETURN_LOGIN_FAILED_S, cmd);
    }

    /// <summary>
    /// 登录验证成功消息
    /// </summary>
    private void OnPlayerRequestLoginCmd(Network.Message msg)
    {
        //发送玩家列表
        PlayerListSelectClientCmd cmd = new PlayerListSelectClientCmd();
        //没有角色信息
        if (m_SinglePlayerData.Count == 0)
        {
            // With no characters nothing is sent, so the client gets no list.
            Debug.LogException(new System.Exception("单机模拟出错,玩家配置信息读取失败 "));
            return;
        }

        //有角色信息时
        cmd.Data = new SelectPlayerData[m_SinglePlayerData.Count];
        for (int i = 0; i < m_SinglePlayerData.Count; i++ )
        {
            SelectPlayerData t = new SelectPlayerData();
            var player = m_SinglePlayerData[i];

            //直接赋值
            t.charid = player.charid;
            var nameByte = Utf8Util.Bytes(player.name);
            // The name is copied into the entry's fixed-size byte array, and a longer UTF-8 name
            // is cut at the array's length.
            Array.Copy(nameByte, t.name, Mathf.Min(nameByte.Length, t.name.Length));
            t.role = player.role;
            t.sex = player.sex;
            // Only id, name, role, sex, clothes, weapon and level are filled; every other field is
            // left as constructed.
            t.equip.clothes = player.clothid;
            t.equip.mainWeapon = player.weaponid;
            t.level = player.level;
            cmd.Data[i] = t;
        }

        Network.Message msg_cmd = new Network.Message(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.PLAYER_LIST_SELECT_CLIENTCMD_S);
        // The list command writes itself into a message built for the list sub-id.
        cmd.WriteToMessage(msg_cmd);
        TSingleton<GameServerSimulator>.Me.SendCommand(msg_cmd);
    }
    
    /// <summary>
    /// 单机模拟--处理选择角色进入游戏的消息处理
    /// </summary>
    private void OnPlayerSelectClientCmd(Network.Message msg)
    {
        PlayerSelectClientCmd cmd = new PlayerSelectClientCmd();
        msg.ReadStruct(ref cmd);

        //玩家基础数据配置信息
        SinglePlayerData player = null;
        // A linear search by charid, where the first match wins; an unknown id sends nothing.
        foreach (SinglePlayerData e in m_SinglePlayerData)
        { 
            if(e.charid == cmd.charid )
            {
                player = e;
                break;
            }
        }

        //未找到指定角色配置信息
        if (player == null)
            return;

        //添加主角到地图场景
        AddMapMapScreenClientCmd addMainPlayerToMap = new AddMapMapScreenClientCmd();
        addMainPlayerToMap.scene_id = player.mapid;
        // The map position is taken from the character's stored x, y and z.
        addMainPlayerToMap.pos.@set(player.x, player.y, player.z);
        TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.MAPSCREEN_CLIENTCMD, map_screen_command.ADD_MAP_MAPSCREEN_CLIENTCMD_S, addMainPlayerToMap);

        //发送主角已经添加到地图场景的消息
        LoginStepSelectClientCmd cmd11 = new LoginStepSelectClientCmd();//换场景
        cmd11.step = 5;//进入地图了
        TSingleton<GameServerSimulator>.Me.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.LOGIN_STEP_SELECT_CLIENTCMD_S, cmd11);
    }   
}
