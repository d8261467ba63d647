/// <summary>
/// Holds one extra award row: an id with money and item values.
/// </summary>
public class MainQuestExtraAward
{
	public int id;//int类型，数值唯一

	public uint Money;
	public uint Item;
}
