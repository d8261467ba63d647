/*
 * Decodes a guild battle result in fixed field order: castle id, then the winner's id, name, icon,
 * level and player counts, then the loser's name, level and player counts (no id or icon), then a
 * uint count and that many per-player scores. Each name is a fixed MAX_NAMESIZE byte field, turned
 * into text by the matching _str property.
 */
using Network;

/// <summary>
/// The end of a guild battle for a castle: the winning and the losing guild, then each player's
/// feats.
/// </summary>
public class ResultGuildPvpInstanceClientCmd
{
    /// <summary>
    /// One entry per player; player_name stays null until ReadMessage fills it.
    /// </summary>
    public struct Score
    {
        public uint guild_id;
        public byte[] player_name;
        public uint score;

        public string player_name_str
        {
            get { return Utf8Util.String(player_name); }
        }
    }

    public uint castle_id;
    public uint winer_guild_id;
    public byte[] winer_guild_name = new byte[type_define.MAX_NAMESIZE];
    public uint winer_guild_icon;
    public uint winer_guild_level;
    public uint winer_guild_cur_player;
    public uint winer_guild_max_player;
    public byte[] loser_guild_name = new byte[type_define.MAX_NAMESIZE];
    public uint loser_guild_level;
    public uint loser_guild_cur_player;
    public uint loser_guild_max_player;
    public uint num;
    public Score[] m_scores;

    public string winer_guild_name_str
    {
        get { return Utf8Util.String(winer_guild_name); }
    }

    public string loser_guild_name_str
    {
        get { return Utf8Util.String(loser_guild_name); }
    }

    public void ReadMessage(Message msg)
    {
        castle_id = msg.Reader.ReadUInt32();
        winer_guild_id = msg.Reader.ReadUInt32();
        winer_guild_name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
        winer_guild_icon = msg.Reader.ReadUInt32();
        winer_guild_level = msg.Reader.ReadUInt32();
        winer_guild_cur_player = msg.Reader.ReadUInt32();
        winer_guild_max_player = msg.Reader.ReadUInt32();
        loser_guild_name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
        loser_guild_level = msg.Reader.ReadUInt32();
        loser_guild_cur_player = msg.Reader.ReadUInt32();
        loser_guild_max_player = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt32();
        m_scores = new Score[num];
        // Score is a struct, so each slot is written in place through m_scores[i]; the read order
        // guild id, name, score must match the message.
        for (int i = 0; i < num; ++i)
        {
            m_scores[i].guild_id = msg.Reader.ReadUInt32();
            m_scores[i].player_name = msg.Reader.ReadBytes(type_define.MAX_NAMESIZE);
            m_scores[i].score = msg.Reader.ReadUInt32();
        }
    }
}
