/// <summary>
/// A field-less struct, so its default value is already complete.
/// </summary>
public struct FastRequestGuildCmd
{
}
