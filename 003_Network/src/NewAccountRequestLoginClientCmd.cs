/// <summary>
/// Signs in with an account name and password, or registers the account when is_register is set.
/// </summary>
public class NewAccountRequestLoginClientCmd
{
    public bool is_register;
    public byte[] account = new byte[type_define.MAX_ACCNAMESIZE];
    public byte[] password = new byte[type_define.MAX_PASSWORD];
}
