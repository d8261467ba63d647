/// <summary>
/// Internal struct that holds one uint strength value.
/// </summary>
internal struct UpdateStrengthDataClientCmd
{
	public uint strength;
}
