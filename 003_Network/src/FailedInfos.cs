/// <summary>
/// Carries one uint, idinclose_lefttime, as the whole failure payload.
/// </summary>
public struct FailedInfos
{
	public uint idinclose_lefttime;
}
