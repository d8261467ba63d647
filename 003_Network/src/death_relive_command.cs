/// <summary>
/// Holds byte codes 1 to 4, plus PLAYER_RELIVE_TIME as a uint constant of 10000.
/// </summary>
public static class death_relive_command
{
	public const uint PLAYER_RELIVE_TIME = 10000u;

	public const byte DIE_NPC_DEATHRELIVE_CLIENTCMD_S = 1;

	public const byte DIE_PLAYER_DEATHRELIVE_CLIENTCMD_S = 2;

	public const byte RELIVE_PLAYER_DEATHRELIVE_CLIENTCMD_S = 3;

	public const byte RELIVE_PLAYER_DEATHRELIVE_CLIENTCMD_C = 4;
}
