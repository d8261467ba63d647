/// <summary>
/// Outcome codes for a client instance, starting at 1 with Success, so no member has value 0.
/// </summary>
public enum ClientInstanceResult
{
    ClientInstanceResult_Success = 1,
    ClientInstanceResult_Failed_TimeOut = 2,
    ClientInstanceResult_Failed_Die = 3,
    ClientInstanceResult_Failed_Cancel = 4,
    ClientInstanceResult_Cheat = 5,
    ClientInstanceResult_Failed = 6,
}
