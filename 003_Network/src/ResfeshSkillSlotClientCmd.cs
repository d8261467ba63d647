/// <summary>
/// Holds a flag byte and an array of four skill ids.
/// </summary>
public class ResfeshSkillSlotClientCmd
{
    public byte flag;
    public ushort[] skillidArr = new ushort[4];
}
