/*
 * Holds one first-charge record: attack power, extra item strings, gift dragon soul strings and
 * two star-stone amounts.
 */
using System;

public class FirstCharge1Record
{
    public Int32 Id;
    public UInt32 MyFinalAttackPower;
    public string ExteraItemId0 = "";
    public string ExteraItemId1 = "";
    public string ExteraItemId2 = "";
    public string GiftDragonSoulId1 = "";
    public string GiftDragonSoulId2 = "";
    public string GiftDragonSoulId3 = "";
    public UInt32  CommonBuyStarStone;
    public UInt32  RedBuyStarStone;
}
