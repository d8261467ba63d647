/// <summary>
/// The team instance room the player is in.
/// </summary>
public class RepondInstHouseInfoClientCmd
{
    public InstanceHouseInfo info = new InstanceHouseInfo();
}
