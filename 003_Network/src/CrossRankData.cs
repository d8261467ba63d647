/*
 * Plain data holders for cross-server ranking rows, one each for a player, a guild and a guild
 * member, each with numeric stats, an id and a name that defaults to empty.
 */
using Network;
using UnityEngine;
using System.Runtime.CompilerServices;

public class RankPlayerData
{
    public ulong level = 0;
    public ulong power = 0;
    public ulong compete = 0;
    public ulong tower = 0;
    public uint pid = 0;
    public byte role;
    public string name = "";
};

public class RankGuildData
{
    public ulong guildmoney = 0;
    public ulong guildlevel = 0;
    public ulong guilddamage = 0;
    public byte icon = 0;
    public uint gid = 0;
    public string name = "";
};

public class RankGuildMemberData
{
    public ulong damage = 0;
    public uint pid = 0;
    public uint icon = 0;
    public string name = "";
};
