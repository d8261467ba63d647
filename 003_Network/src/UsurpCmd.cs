/// <summary>
/// Another command with no fields, so its type is all it carries.
/// </summary>
public struct UsurpCmd
{
}
