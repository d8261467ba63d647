using Network;

/// <summary>
/// The result of taking the items out of mails: an error code (MAILERRCODE), a count, then the id
/// of each mail emptied.
/// </summary>
public class RepondGetMailItemClientCmd
{
    public byte err_code;
    public uint num;
    public uint[] mail_id;

    public void ReadFromMessage(Message msg)
    {
        err_code = msg.Reader.ReadByte();
        num = msg.Reader.ReadUInt32();
        mail_id = new uint[num];
        Message.ReadArray(msg.Reader, mail_id);
    }
}
