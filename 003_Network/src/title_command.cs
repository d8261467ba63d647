/// <summary>
/// Byte command numbers 1 to 5, contiguous and unique within this class.
/// </summary>
public static class title_command
{
	public const byte GET_ALL_TITLE_CLIENTCMD_C = 1;

	public const byte SELECT_TITLE_CLIENTCMD_C = 2;

	public const byte USE_TITLE_CLIENTCMD_S = 3;

	public const byte RET_ALL_TITLE_CLIENTCMD_S = 4;

	public const byte STATE_TITLE_CLIENT_S = 5;
}
