/// <summary>
/// Byte chat command codes from 1 to 16, with 10 skipped, so the codes do not form a dense range.
/// </summary>
public static class chat_command
{
	public const byte COMMON_CHAT_CLIENTCMD_CS = 1;

	public const byte GM_CHAT_CLIENTCMD_C = 2;

	public const byte COMMON_NAME_CHAT_CLIENTCMD_CS = 3;

	public const byte REQUEST_ITEM_CHAT_CLIENTCMD_C = 4;

	public const byte RETURN_ITEM_CHAT_CLIENTCMD_S = 5;

	public const byte NPC_COMMON_CHAT_CLIENTCMD_S = 6;

	public const byte RET_COMMON_CHAT_CLIENTCMD_S = 7;

	public const byte REQUEST_RUMPET_CHAT_CLIENTCMD_C = 8;

	public const byte LINK_ITEM_CHAT_CLIENTCMD_C = 9;

	/// <summary>
	/// The numbering jumps from 9 to 11 here, and no constant in this class holds 10.
	/// </summary>
	public const byte GM_FORBIDDEN_TALK_CLIENTCMD_S = 11;

	public const byte RET_COMMON_NAME_CHAT_CLIENTCMD_CS = 12;

	public const byte SYNC_ALL_INVITA_EVENT_CLIENTCMD_S = 13;

	public const byte ADD_NEW_INVITA_EVENT_CLIENTCMD_S = 14;

	public const byte DELETE_INVITA_EVENT_CLIENTCMD_C = 15;

	/// <summary>
	/// Sixteen is the highest chat code, so a new code placed above it avoids reusing a value.
	/// </summary>
	public const byte SYNC_SYSINFO_TO_CLIENT_CLIENTCMD_C = 16;
}
