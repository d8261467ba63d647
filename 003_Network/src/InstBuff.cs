/// <summary>
/// A buff slot of an instance: its position in the instance's SelectBuff list and its layers.
/// </summary>
public class InstBuff
{
    public byte idx;
    public byte num;
}
