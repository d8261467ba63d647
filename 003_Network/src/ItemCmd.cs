/// <summary>
/// Declares the activation command ids and the 20-byte key request payload.
/// </summary>
public class activation_command
{
    public const byte USE_ACTIVATION_CLIENTCMD_C = 1;  
    public const byte RESPOND_USE_ACTIVATION_CLIENTCMD_S = 2;   
}

public class UseActivationClientCmd
{
    public byte[] key = new byte[20];
}
