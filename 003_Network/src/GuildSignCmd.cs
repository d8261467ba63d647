/// <summary>
/// Declares no fields, so a value of it carries no data.
/// </summary>
public struct GuildSignCmd
{
}
