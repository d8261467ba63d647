/// <summary>
/// Has no fields, so a value of it carries no data.
/// </summary>
public struct GetGuildRequestListCmd
{
}
