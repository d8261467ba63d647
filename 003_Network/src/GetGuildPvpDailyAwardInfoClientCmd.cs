/// <summary>
/// No fields are declared, so every instance holds no data.
/// </summary>
public struct GetGuildPvpDailyAwardInfoClientCmd
{
}
