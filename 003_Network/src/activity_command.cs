/// <summary>
/// Byte command codes 34 to 48, consecutive and unique within this class. Codes 34 and 35 also
/// appear in battlefield_command, so a code's value alone does not tell the two classes apart.
/// </summary>
public static class activity_command
{
	public const byte GET_ACTIVENESS_INFO_CLIENTCMD_C = 34;

	public const byte RET_ACTIVENESS_INFO_CLIENTCMD_C = 35;

	public const byte GET_ACTIVENESS_GIFT_CLIENTCMD_C = 36;

	public const byte GET_ACTIVENESS_VALUE_INFO_CLIENTCMD_C = 37;

	public const byte RET_ACTIVENESS_VALUE_INFO_CLIENTCMD_S = 38;

	public const byte Well_CLIENTCMD_C = 39;

	public const byte RET_Well_CLIENTCMD_S = 40;

	public const byte GET_Well_HIS_CLIENTCMD_C = 41;

	public const byte RET_Well_HIS_CLIENTCMD_S = 42;

	public const byte GET_WELL_ACTIVITY_INFO_C = 43;

	public const byte RET_WELL_ACTIVITY_INFO_S = 44;

	public const byte GET_WELL_ACTIVITY_ITEM_C = 45;

	public const byte GET_NEW_YEAR_GIFT_STATUS_C = 46;

	public const byte RET_NEW_YEAR_GIFT_STATUS_S = 47;

	public const byte GET_NEW_YEAR_GIFT_C = 48;
}
