/// <summary>
/// What one round of onhook brought: item ids and their counts.
/// </summary>
public class OnHookAward
{
    public uint[] item_id = new uint[0];
    public uint[] item_num = new uint[0];
}
