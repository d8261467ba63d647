/// <summary>
/// Whether the guild battle daily award can be taken (status 0: it can; any other value: taken).
/// </summary>
public class RetGuildPvpDailyAwardInfoClientCmd
{
    public uint status;
}
