/// <summary>
/// Item type numbers the server's item code names.
/// </summary>
public class UtilItemDefine
{
    /// <summary>
    /// Item table Type values with a server-side meaning; the speaker (horn) sends a world message.
    /// </summary>
    public enum ItemType
    {
        ITM_SPEAKER = 25,
    }
}
