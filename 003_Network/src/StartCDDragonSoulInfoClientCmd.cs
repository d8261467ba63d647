/// <summary>
/// Holds three separate uint cooldown times, one for each numbered dragon soul.
/// </summary>
public struct StartCDDragonSoulInfoClientCmd
{
	public uint dragon_soul_1_cd_time;

	public uint dragon_soul_2_cd_time;

	public uint dragon_soul_3_cd_time;
}
