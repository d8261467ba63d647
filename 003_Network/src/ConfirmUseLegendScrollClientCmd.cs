/// <summary>
/// Pairs the new legend quest id with the this-id of the item used.
/// </summary>
public struct ConfirmUseLegendScrollClientCmd
{
	public uint new_legend_quest_id;
	public uint item_this_id;
}
