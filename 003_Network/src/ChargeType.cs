/// <summary>
/// The Type column of the star stone shop rows (BuyStarStone).
/// </summary>
public enum ChargeType
{
    EChargeType_StarStone = 1,
}
