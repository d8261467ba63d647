/// <summary>
/// A command with no fields; its type alone is the whole message.
/// </summary>
public struct UseStoneBuyStrengthClientCmd
{
}
