/*
 * Player summary and friend entry, with the name kept as raw 32-byte UTF-8 and decoded into a
 * cached string when first read.
 */
using UnityEngine;
using System;

public class PlayerRoleInfo
{
    public uint pid;
    public byte[] fname = new byte[32];
	private string _FName = "";
	/// <summary>
	/// The getter decodes fname only while the cache is empty, so later changes to the array are
	/// not seen. Setting an empty string makes the next read decode again.
	/// </summary>
	public string FName
	{
		get{
            if (string.IsNullOrEmpty(_FName))
            {
                _FName = Utf8Util.String(fname);
            }
            return _FName;
		}
		set{
			_FName = value;
		}
	}
    
    public byte role;
    public ushort level;
    public uint power;
    public bool online;
};

public class FriendInfo
{
    public bool isVisit;
    public PlayerRoleInfo info = new PlayerRoleInfo();
};
