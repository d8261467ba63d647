/// <summary>
/// Payload that carries a single uint value, the character id char_id.
/// </summary>
public struct AcceptSoloClientCmd
{
    public uint char_id;
}
