/// <summary>
/// Product ids of the second first-charge offer.
/// </summary>
public enum FirstCharge2
{
    FIRST_CHARGE2_GIFT = 98,
}
