/// <summary>
/// A buff effect waiting to play at playTime (realtimeSinceStartup).
/// </summary>
public class BuffEffectPlayInfo
{
	public uint statusId;
	public string effect;
	public float playTime;
}
