/*
 * Reads keyed strings into Data until a key of 3 ends the list.
 */
using System;
using System.Collections.Generic;
using Network;

public class SayMsgScriptClientCmd
{
	public uint objId;
    private byte[] data;
    public List<SerializeString> Data;

    public void ReadFromMessage(Message msg)
    {
        Data = new List<SerializeString>();
        uint key = msg.Reader.ReadUInt32();
        uint count = 0;
        while (key != 3)
        {
            // Text is read only when the key equals the running index, so keys 0, 1, 5, 3 give
            // text, text, then an empty entry.
            if (key != count)
            {
                Data.Add(new SerializeString(key, ""));
            }
            else
            {
                byte[] tmp_data = Utf8Util.BinaryStreamRendBytes_sz(msg.Reader);
                Data.Add(new SerializeString(key, Utf8Util.String(tmp_data)));
            }
            ++count;
            key = msg.Reader.ReadUInt32();
        }
    }
    public void WriteToMessage(Message msg)
    {

    }
}
