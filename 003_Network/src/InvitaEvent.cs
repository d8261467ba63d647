/*
 * Invitation record whose two 32-byte names are decoded from UTF-8 on every access to the string
 * properties.
 */
using UnityEngine;
using System;

public class InvitaEvent
{
    public uint time;
    public byte type;
    public byte[] name1 = new byte[32];
    public string name1_str { get { return Utf8Util.String(name1); } }
    public byte[] name2 = new byte[32];
    public string name2_str { get { return Utf8Util.String(name2); } }
    public uint param1;
    public uint param2;
    public uint param3;
};
