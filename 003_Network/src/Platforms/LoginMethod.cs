namespace Platforms
{
    /// <summary>
    /// How a platform SDK signs in: LoginMethod_0 is the SDK's own way; an SDK with several
    /// accounts (MSdk) takes _1 and _2 for them.
    /// </summary>
    public enum LoginMethod
    {
        LoginMethod_0,
        LoginMethod_1,
        LoginMethod_2,
    }
}
