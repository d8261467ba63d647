/// <summary>
/// Byte command numbers 1 to 7 for one group, contiguous and unique within this class, shared with
/// other classes only by value.
/// </summary>
public static class time_command
{
	public const byte GAMETIME_TIMER_CLIENTCMD_PARA = 1;

	public const byte REQUEST_PLAYER_GAMETIME_TIMER_CLIENTCMD_PARA = 2;

	public const byte PLAYER_GAMETIME_TIMER_CLIENTCMD_PARA = 3;

	public const byte PING_TIMER_CLIENTCMD_PARA = 4;

	public const byte REQUEST_CLIENTMAC_TIME_CLIENTCMD_S = 5;

	public const byte RET_CLIENTMAC_TIME_CLIENTCMD_C = 6;

	public const byte SERVER_ZEROHOUR_CLOCK_S = 7;
}
