/// <summary>
/// Gives names to the one-byte command codes for dragon soul, dragon stone, dragon fragment shop
/// and dragon book messages. Each value is a const, so it is fixed at compile time and copied into
/// any code that reads it; renumbering one takes effect in callers only after they are rebuilt.
/// Codes run from 1 to 42 with no repeats, but 12, 14, 16, 20, 22 and 24 have no name here. Unlike
/// the other command classes, no constant here has a comment giving its meaning, so the name and
/// the number are all there is to go on.
/// </summary>
public static class dragon_soul_command {
	public const byte ACTIVE_DRAGON_SOUL_CLIENTCMD_S = 1;
	public const byte ADD_GRADE_DRAGON_SOUL_CLIENTCMD_S = 2;
	public const byte GET_INFO_DRAGON_SOUL_CLIENTCMD_S = 3;
	public const byte RET_INFO_DRAGON_SOUL_CLIENTCMD_S = 4;
	public const byte EQUIP_DRAGON_SOUL_CLIENTCMD_S = 5;
	public const byte TAKEOFF_DRAGON_SOUL_CLIENTCMD_S = 6;
	public const byte TRANSLATE_DRAGON_SOUL_CLIENTCMD_S = 7;
	public const byte RET_TRANSLATE_DRAGON_SOUL_CLIENTCMD_S = 8;
	public const byte END_TRANSLATE_DRAGON_SOUL_CLIENTCMD_S = 9;
	public const byte START_CD_DRAGON_SOUL_CLIENTCMD_S = 10;
	public const byte UPGRADE_DRAGON_SOUL_SKILL_CLIENTCMD_S = 11;
	public const byte REFRESH_DRAGON_SOUL_SKILL_CLIENTCMD_S = 13;
	public const byte PROCEDU_DRAGON_SOUL_STONE_CLIENTCMD_S = 15;
	public const byte COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_S = 17;
	public const byte RET_COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_S = 18;
	public const byte DRAGON_SOUL_INHERIT_CLIENTCMD_S = 19;
	public const byte DRAGON_STONE_EQUIP_CLIENTCMD_S = 21;
	public const byte DRAGON_STONE_UNEQUIP_CLIENTCMD_S = 23;
	public const byte DISMISS_DRAGON_STONE_CLIENTCMD_S = 25;
	public const byte ADD_QUALITY_DRAGON_SOUL_CLIENTCMD_S = 26;
	public const byte REQUEST_DRAGON_SOUL_GIFT_CLIENTCMD_C = 27;
	public const byte USE_DRAGON_SOUL_CHIP_CLIENTCMD_C = 28;
	public const byte ONE_KEY_COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_C = 29;
	public const byte RetONE_KEY_COMPOSE_DRAGON_SOUL_STONE_CLIENTCMD_S = 30;
	public const byte GET_DRAGON_FRAGMENT_SHOP_INFO_CLIENTCMD_C = 31;
	public const byte RET_DRAGON_FRAGMENT_SHOP_INFO_CLIENTCMD_S = 32;
	public const byte BUY_DRAGON_FRAGMENT_CLIENTCMD_C = 33;
	public const byte FRESH_DRAGON_FRAGMENT_CLIENTCMD_C = 34;
	public const byte SACRIFICE_DRAGON_THINGS_CLIENTCMD_C = 35;
	public const byte RET_SACRIFICE_DRAGON_THINGS_CLIENTCMD_S = 36;
	public const byte DRAGON_BOOK_EAT_BOOK_CLIENTCMD_C = 37;
	public const byte RET_DRAGON_BOOK_EAT_BOOK_CLIENTCMD_S = 38;
	public const byte DRAGON_BOOK_ON_DRAGON_EAT_BOOK_CLIENTCMD_C = 39;
	public const byte RET_DRAGON_BOOK_ON_DRAGON_EAT_BOOK_CLIENTCMD_C = 40;
	public const byte EQUIP_DRAGON_SKILL_BOOK_CLIENTCMD_C = 41;
	public const byte UNEQUIP_DRAGON_SKILL_BOOK_CLIENTCMD_C = 42;
}
