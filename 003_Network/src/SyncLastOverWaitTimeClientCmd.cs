/// <summary>
/// Carries a wait time in a single uint field named msec.
/// </summary>
public struct SyncLastOverWaitTimeClientCmd
{
	public uint msec;
}
