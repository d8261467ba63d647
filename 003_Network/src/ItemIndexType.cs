/// <summary>
/// Equipment cells by hand: the left hand holds the main weapon.
/// </summary>
public enum ItemIndexType
{
    ItemIndexType_LeftHand = 1,
}
