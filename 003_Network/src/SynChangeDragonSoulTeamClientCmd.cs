/// <summary>
/// Carries no fields, so the command's type alone is its content.
/// </summary>
public class SynChangeDragonSoulTeamClientCmd
{
}
