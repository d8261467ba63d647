/// <summary>
/// Charge activity types of the BuyStarStone rows.
/// </summary>
public enum Recharge_Activity
{
    First_Pay_2 = 3,
}
