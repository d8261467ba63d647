/*
 * Reads a script command: a target, a sign value, then a 16-bit length and that many bytes decoded
 * into Data. SerializeString pairs a numeric type with a string.
 */
using System;
using Network;

public class CommonCmdScriptClientCmd
{
    public string Data = "";
    public SkillTarget target;
    public uint sign;
    private ushort num;
    private byte[] data;

    public void ReadFromMessage(Message msg)
    {
        msg.ReadStruct<SkillTarget>(ref target);
        sign = msg.Reader.ReadUInt32();
        num = msg.Reader.ReadUInt16();
        data = msg.Reader.ReadBytes(num);
        Data = Utf8Util.String(data);
    }
}

public class SerializeString
{
    public uint type;
    public string data;
    public SerializeString(uint _type, string _data)
    {
        type = _type;
        data = _data;
    }
}
