/// <summary>
/// Holds a byte camp value paired with a uint pid.
/// </summary>
public struct UpdateCampClientCmd
{
	public byte camp;

	public uint pid;
}
