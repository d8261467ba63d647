/// <summary>
/// Declares an empty class that has no members, state or behaviour.
/// </summary>
public class SkillStatusManager
{
}
