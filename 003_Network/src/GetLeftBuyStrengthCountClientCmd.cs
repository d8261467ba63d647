/// <summary>
/// Declares no fields, so any instance of it is empty.
/// </summary>
public struct GetLeftBuyStrengthCountClientCmd
{
}
