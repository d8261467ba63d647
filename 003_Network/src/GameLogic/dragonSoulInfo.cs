/// <summary>
/// A dragon soul shown on a watched player's info panel: the id its tip is asked for by.
/// </summary>
public class dragonSoulInfo
{
    public int id;
}
