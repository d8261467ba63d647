/// <summary>
/// Clip names entity code plays by name.
/// </summary>
public static class EntityAnimationName
{
	public const string birth = "birth";
	public const string talk = "talk";
}
