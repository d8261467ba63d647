using System;
using System.Collections.Generic;

/// <summary>
/// Holds dragon sacrifice data and builds award items for a given group. The three amount methods
/// share the Cost map, which is filled from DepartmentOutput on first use. In that map each group
/// id points to the item id it pays out, and the amount comes from DragonSoul, DragonBall or
/// DragonSoulPiece.
/// </summary>
public class DragonSacrifice
{
    public UInt32 Id;
    public UInt32 Star;
    public String DragonSoul = "";
    public String DragonBall = "";
    public UInt32 DragonSoulPiece;
    public String DepartmentOutput = "";
    /// <summary>
    /// Maps group id to item id and stays empty until _ParseDepartment runs; since filling is
    /// guarded by Count, an input with no valid entries is parsed again on every call.
    /// </summary>
    private Dictionary<UInt16,UInt32> Cost = new Dictionary<UInt16,UInt32>();
    private void _ParseDepartment()
    {
        Cost.Clear();
        // Each entry reads "group=itemId"; empty entries and ones with fewer than two numbers are
        // skipped.
        string[] department = DepartmentOutput.Split(';');
        for (int i = 0, max = department.Length; i < max; ++i)
        {
		    UInt32[] each = CoreStringTools.StringToUInts(department[i],'=');
            if (each.Length >= 2)
            {
                // Add throws on a group id that appears twice, and the value is narrowed to
                // UInt16, keeping only the low 16 bits.
                Cost.Add((UInt16)each[0], each[1]);
            }
        }
    }
    public AwardItem DragonSoulNum(UInt16 group)
    {
        AwardItem item = null;
	    if (Cost.Count <= 0)
	    {
		    _ParseDepartment();
	    }
	    // An unknown group gives null, so callers must check the result before use.
	    if (!Cost.ContainsKey(group))
	    {
		    return item;
	    }

	    // Only the first '|' segment is used, and its second number becomes the count: "7=30|8=40"
	    // yields count 30.
	    string[] soulNum = DragonSoul.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
        if (soulNum.Length >= 1)
        {
            UInt32[] changeNum = CoreStringTools.StringToUInts(soulNum[0], '=');
            if (changeNum.Length >= 2)
            {
                item = new AwardItem();
                item.item_id = Cost[group];
                item.item_num = changeNum[1];
            }
        }
        
        return item;
    }

    public AwardItem DragonBallNum(UInt16 group)
    {
        AwardItem item = null;
	    if (Cost.Count <= 0)
	    {
		    _ParseDepartment();
	    }
	    if (!Cost.ContainsKey(group))
	    {
		    return item;
	    }

        // Same rule as DragonSoulNum, but the count comes from the first '|' segment of
        // DragonBall.
        string[] ballNum = DragonBall.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        if (ballNum.Length >= 1)
        {
            UInt32[] changeNum = CoreStringTools.StringToUInts(ballNum[0], '=');
            if (changeNum.Length >= 2)
            {
                item = new AwardItem();
                item.item_id = Cost[group];
                item.item_num = changeNum[1];
            }
        }
        
        return item;
    }

    public AwardItem DragonSoulPieceNum(UInt16 group)
    {
        AwardItem item = null;
        if (Cost.Count <= 0)
        {
            _ParseDepartment();
        }
        if (!Cost.ContainsKey(group))
        {
            return item;
        }

        // Unlike the other two methods, this one returns an item whenever the group exists, even
        // when DragonSoulPiece is 0.
        item = new AwardItem();
        item.item_id = Cost[group];
        item.item_num = DragonSoulPiece;
        return item;
    }

}
