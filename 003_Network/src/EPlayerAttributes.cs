/// <summary>
/// Item ids that stand for the player's money and experience in award lists.
/// </summary>
public enum EPlayerAttributes
{
    money = 1,
    exp = 2,
}
