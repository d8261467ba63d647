/*
 * Holds a player's id, role, level, power and two fixed 32-byte name buffers, with properties that
 * turn those buffers into text through Utf8Util on each read.
 */
using Network;
using System;

public class PlayerInfo
{
    public string name_str
    {
        get
        {
            return Utf8Util.String(name);
        }
    }
    public string guild_name_str
    {
        get
        {
            return Utf8Util.String(guild_name);
        }
    }
    public uint id;
    public byte[] name = new byte[32];
    public byte[] guild_name = new byte[32];
    public byte role;
    public uint level;
    public uint power;

}
