/// <summary>
/// An empty struct: no fields, so every instance carries nothing.
/// </summary>
public struct GetActivenessValueInfoClientCmd
{
}
