/// <summary>
/// Sent to the access server after a reconnect. The token goes out at its own length.
/// </summary>
public class ReconnectLoginClientCmd
{
    public uint acc_id;
    public uint check_key;
    public byte[] token;
}
