/// <summary>
/// No fields are declared, so a value of it is empty.
/// </summary>
public struct GetWellHisClientCmd
{
}
