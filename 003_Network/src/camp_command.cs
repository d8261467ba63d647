/// <summary>
/// Holds two byte codes, 5 and 8, with values 6 and 7 unassigned.
/// </summary>
public static class camp_command
{
	public const byte UPDATE_CAMP_CS = 5;

	public const byte UPDATE_NPC_CAMP_CS = 8;
}
