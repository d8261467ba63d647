/// <summary>
/// Feeds material_num dragon soul stones into the stone this_id.
/// </summary>
public class ComposeDragonSoulStoneClientCmd
{
    public uint this_id;
    public uint material_num;
    public uint[] material_this_id;
}
