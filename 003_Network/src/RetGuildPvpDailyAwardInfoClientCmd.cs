/// <summary>
/// Whether the guild battle daily award can be taken (status 0: nothing to take).
/// </summary>
public class RetGuildPvpDailyAwardInfoClientCmd
{
    public uint status;
}
