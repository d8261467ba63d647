using System.Collections.Generic;

/// <summary>
/// The client's copy of the guild data: the player's own guild, its members and the guilds listed
/// by the guild search. Filled by GuildMsg from the server's replies.
/// </summary>
public class GuildManager
{
    public GuildBasicInfo m_MyGuildInfo = null;
    public Dictionary<uint, GuildPlayerInfo> m_GuildPlayerList = new Dictionary<uint, GuildPlayerInfo>();
    public List<GuildBasicInfo> m_GuildInfoList = new List<GuildBasicInfo>();

    /// <summary>
    /// Create, attend and update replace the player's own guild; a null info means the player has
    /// no guild any more, and its member list is dropped with it.
    /// </summary>
    public void SetMyGuildInfo(GuildInfoFlag flag, GuildBasicInfo info)
    {
        if (null == info || (null != m_MyGuildInfo && m_MyGuildInfo.gid != info.gid))
        {
            m_GuildPlayerList.Clear();
        }
        m_MyGuildInfo = info;
    }

    public string MyGuildName
    {
        get { return null != m_MyGuildInfo ? m_MyGuildInfo.name_str : string.Empty; }
    }

    /// <summary>
    /// The main player's own entry in the member list, or null when it is not there.
    /// </summary>
    public GuildPlayerInfo MyGuildPlayerInfo
    {
        get { return FindGuildPlayerInfo(EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId())); }
    }

    public void AddGuildBasicInfo(GuildBasicInfo info)
    {
        int index = m_GuildInfoList.FindIndex(g => g.gid == info.gid);
        if (index >= 0)
            m_GuildInfoList[index] = info;
        else
            m_GuildInfoList.Add(info);
    }

    public GuildBasicInfo FindGuildInfo(uint gid)
    {
        return m_GuildInfoList.Find(g => g.gid == gid);
    }

    public void AddGuildPlayerInfo(GuildPlayerInfo info)
    {
        m_GuildPlayerList[info.pid] = info;
    }

    public void RemoveGuildPlayerInfo(uint pid)
    {
        m_GuildPlayerList.Remove(pid);
    }

    public GuildPlayerInfo FindGuildPlayerInfo(uint pid)
    {
        GuildPlayerInfo info = null;
        m_GuildPlayerList.TryGetValue(pid, out info);
        return info;
    }

    public bool IsMyGuildMember(uint pid)
    {
        return null != m_MyGuildInfo && m_GuildPlayerList.ContainsKey(pid);
    }

    public void ClearAllData()
    {
        m_MyGuildInfo = null;
        m_GuildPlayerList.Clear();
        m_GuildInfoList.Clear();
    }
}
