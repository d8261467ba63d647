/*
 * Reads an inspected player's data from one Message in a fixed order: guild id, attribute state,
 * online flag, player info, main data, six equipment ids and map player data. Three dragon soul
 * pages follow only when online is true; otherwise their slots stay null.
 */
using UnityEngine;
using Network;

public class BeWatchPlayerDataClientCmd
{
    public uint guild_id;

    public uint player_attr_state;

    public bool online;

    public PlayerInfo info = new PlayerInfo();

    public PlayerMainData player_main_data = new PlayerMainData();

    public uint[] equip_this_id = new uint[6];

    public MapPlayer map_player_data = new MapPlayer();

    /// <summary>
    /// Slots are indexed by DragonSoulPage values and start out null.
    /// </summary>
    public DragonSoulInfo[] m_dragon_soul_info = new DragonSoulInfo[3];

    public void ReadFromMessage(Message msg)
    {
        guild_id = msg.Reader.ReadUInt32();
        player_attr_state = msg.Reader.ReadUInt32();
        online = msg.Reader.ReadBoolean();
        msg.ReadClass(info);
        msg.ReadStruct(ref player_main_data);
        Message.ReadArray(msg.Reader, equip_this_id);
        map_player_data.ReadFromMessage(msg);
        if (online)
        {
            // Each slot gets a new DragonSoulInfo before ReadClass fills it.
            m_dragon_soul_info[(int)DragonSoulPage.EDragonSoulPage_1] = new DragonSoulInfo();
            msg.ReadClass(m_dragon_soul_info[(int)DragonSoulPage.EDragonSoulPage_1]);
            m_dragon_soul_info[(int)DragonSoulPage.EDragonSoulPage_2] = new DragonSoulInfo();
            msg.ReadClass(m_dragon_soul_info[(int)DragonSoulPage.EDragonSoulPage_2]);
            m_dragon_soul_info[(int)DragonSoulPage.EDragonSoulPage_3] = new DragonSoulInfo();
            msg.ReadClass(m_dragon_soul_info[(int)DragonSoulPage.EDragonSoulPage_3]);
        }
    }
}
