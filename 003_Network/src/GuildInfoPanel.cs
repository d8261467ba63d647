/*
 * Requests a guild's basic info from the server and shows it, with an apply button for players who
 * are not yet in a guild. If the reply arrives before the panel is loaded, OnRetGuildData caches
 * it in m_tempInfo and WantShowPanel shows it once. The guild id is kept on the apply button so
 * the click handler can send the join request.
 */
using UnityEngine;



public class GuildInfoPanel : PanelBase
{
    public static GuildInfoPanel Me;

    private GameObject appleGuild;

    public GuildInfoPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();


        appleGuild = CoreUtility.findGameObject(gameObject, "FindSendBtn");
    }

    private GuildBasicInfo m_tempInfo;
    protected override  void WantShowPanel()
    {
        if (m_tempInfo != null) 
        {
            OnRetGuildData(m_tempInfo);
            m_tempInfo = null;
        }
    }

    public void RequireGuildData(uint id)
    {
        RequestGuildInfoClientCmd cmd = new RequestGuildInfoClientCmd();

        cmd.flag = 5;
        cmd.gid = id;
        // A zero first byte leaves the name field empty; the guild is identified by gid.
        cmd.guild_name[0] = 0;

        Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, (byte)guild_command.REQUEST_GUILD_INFO_CLIENTCMD_C, cmd);
    }

    public void OnRetGuildData(GuildBasicInfo info)
    {
        base.ShowPanel();
        if (null == gameObject)
        {
            m_tempInfo = info;
            return;
        }
        // The apply button is hidden when the player already has guild info.
        if(TSingleton<GuildManager>.Me.m_MyGuildInfo!=null)
            appleGuild.SetActive(false);
        else
            appleGuild.SetActive(true);
        UIControlUtil.SetLabelText(gameObject, "Notice", info.desc_str);
        UIControlUtil.SetLabelText(gameObject, "GuildLeaderName", info.leaderName_str);
        UIControlUtil.SetLabelText(gameObject, "GuildLevel", info.level.ToString());
        UIControlUtil.SetLabelText(gameObject, "GuildNum", info.size.ToString() + "/" + info.max_size.ToString());
        UIControlUtil.SetLabelText(gameObject, "GuildMoney", info.money.ToString());

        //临时存储
        NGUIX_UIUserData data = NGUIX_UIUserData.AttachTo(appleGuild);
        // The uint id is stored as an int and cast back to uint on click, which keeps the same
        // bits.
        data.IntValue = (int)info.gid;
    }

    void OnCheckGuildApplyBtn(GameObject gobj)
    {
        NGUIX_UIUserData data = gobj.GetComponent<NGUIX_UIUserData>();
        // 0 means no guild id was stored, and no request is sent.
        if (data.IntValue != 0)
        {
            InviteOrRequestGuildClientCmd cmd = new InviteOrRequestGuildClientCmd();
            cmd.flag = (byte)GuildInvitFlag.GUILD_INVIT_REQUEST;
            cmd.des_guild_id = (uint)data.IntValue;
            cmd.des_player_id = 0;
            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, (byte)guild_command.INVITE_OR_REQUEST_PLAYER_GUILD_CLIENTCMD_C, cmd);
        }
    }
}
