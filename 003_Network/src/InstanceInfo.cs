/// <summary>
/// The main player's result of one instance: its id and the score (stars) reached.
/// </summary>
public class InstanceInfo
{
    public ushort id;
    public Score score;
}
