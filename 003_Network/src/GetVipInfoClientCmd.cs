/// <summary>
/// Has no fields, so any instance of it holds nothing.
/// </summary>
public struct GetVipInfoClientCmd
{
}
