/// <summary>
/// Internal struct that carries a single uint member_id and is hidden outside its assembly.
/// </summary>
internal struct SyncTeamMemberOfflineClientCmd
{
	public uint member_id;
}
