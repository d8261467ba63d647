/// <summary>
/// Pairs a uint id with a uint dragon_ball_id.
/// </summary>
public struct UseDragonSoulGiftClientCmd
{
	public uint id;

	public uint dragon_ball_id;
}
