/// <summary>
/// Login progress step read by OnLoginStep, where step 5 starts loading the map.
/// </summary>
public struct LoginStepSelectClientCmd
{
    public uint step;
}
