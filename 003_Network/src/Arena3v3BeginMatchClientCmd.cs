/// <summary>
/// Empty payload with no fields, so only the command's type is sent.
/// </summary>
public struct Arena3v3BeginMatchClientCmd
{
}
