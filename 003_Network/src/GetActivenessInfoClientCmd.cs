/// <summary>
/// Declares no fields, so a value of it holds no data.
/// </summary>
public struct GetActivenessInfoClientCmd
{
}
