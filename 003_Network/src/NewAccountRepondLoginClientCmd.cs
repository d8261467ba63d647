/// <summary>
/// The answer to the account check (NewAccountRequestLoginClientCmd): err_code 0 accepts the
/// account, whose id is acc_id.
/// </summary>
public struct NewAccountRepondLoginClientCmd
{
    public byte err_code;
    public uint acc_id;
}
