/// <summary>
/// Holds a 16-bit quest id and four status bytes.
/// </summary>
public class UpdateLegendQuestTargetStatusClientCmd
{
    public ushort id;
    public byte[] status = new byte[4];

}
