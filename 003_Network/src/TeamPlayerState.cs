/// <summary>
/// Single-bit states 1 and 2, so both can be set together.
/// </summary>
public enum TeamPlayerState
{
	TEAMPLAYER_DEATH = 1,
	TEAMPLAYER_OFFLINE = 2,
}
