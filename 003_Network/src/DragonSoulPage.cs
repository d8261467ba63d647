/// <summary>
/// The three dragon-soul pages of a player.
/// </summary>
public enum DragonSoulPage
{
    EDragonSoulPage_1 = 0,
    EDragonSoulPage_2 = 1,
    EDragonSoulPage_3 = 2,
}
