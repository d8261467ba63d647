/// <summary>
/// UI user data that also carries an item base id and an item count.
/// </summary>
public class TokenMoneyItem_UserData : NGUIX_UIUserData
{
    public uint ItemBaseId;
    public uint ItemNum;
}
