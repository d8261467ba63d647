/*
 * Applies one equipment customization row to a client item: it copies the strengthen level and the
 * two damo values, then applies up to four "index=value" property strings. Each index picks one of
 * eight ItemData fields through reflection.
 */
using System.Reflection;


public class EquipCustomization
{
    public uint ID;
    public ushort StrengthLevel;
    public uint DamoHp;
    public uint DamoAttack;
    public string PropOne = "";
    public string PropTwo = "";
    public string PropThree = "";
    public string PropFour = "";

    /// <summary>
    /// The order matters: a property string's first number is a 1-based index into this array, so 1
    /// is HpMaxPer and 8 is AntiPer.
    /// </summary>
    FieldInfo[] extraFiels = new FieldInfo[]{
    typeof(ItemData).GetField("HpMaxPer"),
    typeof(ItemData).GetField("AttackPer"),
    typeof(ItemData).GetField("DragonSoulAttPer"),
    typeof(ItemData).GetField("DragonSoulPer"),
    typeof(ItemData).GetField("CritPer"),
    typeof(ItemData).GetField("ResistPer"),
    typeof(ItemData).GetField("VampirePer"),
    typeof(ItemData).GetField("AntiPer"),
    };


    public void ToUpdateClientItemData(ClientItemData data)
    {
        // Returns without changes when either the wrapper or its ServerData is null.
        if (data == null || data.ServerData == null)
        {
            return;
        }
        data.ServerData.StrengLevel = StrengthLevel;
        data.ServerData.HpDamo = DamoHp;
        data.ServerData.AttackDamo = DamoAttack;

        // The four property strings are applied in order, so if two target the same field the
        // later value wins.
        UseMeToUpdate(data.ServerData, PropOne);
        UseMeToUpdate(data.ServerData, PropTwo);
        UseMeToUpdate(data.ServerData, PropThree);
        UseMeToUpdate(data.ServerData, PropFour);
    }

    private void UseMeToUpdate(ItemData data, string str)
    {
        uint[] changeProps = CoreStringTools.StringToUInts(str, '=');
        if (changeProps.Length < 2)
            return;

        // Index 0 and indexes above the array length are ignored; "2=150" writes 150 to AttackPer.
        if (changeProps[0] != 0 && changeProps[0] <= extraFiels.Length)
        {
            extraFiels[changeProps[0] - 1].SetValue(data, changeProps[1]);
        }
    }
}
