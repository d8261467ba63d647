using System;

/// <summary>
/// Holds one item-source record with up to five sources, each a text, a panel name and a level
/// limit. The three getters take a 1-based index from 1 to 5 and return that slot's value.
/// </summary>
public class ItemFastGotRecord
{
    public Int32 Id;
    public String ImageSet = "";
    public String Image = "";
    public String ItemList = "";
    public String Name = "";
    public String Desc = "";
    public String GetText1 = "";
    public String GetPanelName1 = "";
    public UInt32 LimitLevel1;
    public String GetText2 = "";
    public String GetPanelName2 = "";
    public UInt32 LimitLevel2;
    public String GetText3 = "";
    public String GetPanelName3 = "";
    public UInt32 LimitLevel3;
    public String GetText4 = "";
    public String GetPanelName4 = "";
    public UInt32 LimitLevel4;
    public String GetText5 = "";
    public String GetPanelName5 = "";
    public UInt32 LimitLevel5;

    public String GetText(int idx)
    {
        switch(idx)
        {
            // Index 1 maps to GetText1, and so on up to 5.
            case 1:
                return GetText1;
            case 2:
                return GetText2;
            case 3:
                return GetText3;
            case 4:
                return GetText4;
            case 5:
                return GetText5;
            // An index outside 1 to 5 gives an empty string, not an exception.
            default:
                return "";
        }
    }

    public String GetPanelName(int idx)
    {
        switch (idx)
        {
            case 1:
                return GetPanelName1;
            case 2:
                return GetPanelName2;
            case 3:
                return GetPanelName3;
            case 4:
                return GetPanelName4;
            case 5:
                return GetPanelName5;
            // Outside 1 to 5 the panel name is empty, so callers can test for "" to skip a source.
            default:
                return "";
        }

    }

    /// <summary>
    /// Same 1-based slots; an out-of-range index gives 0, which reads the same as a source with no
    /// level limit.
    /// </summary>
    public UInt32 GetLimitLevel(int idx)
    {
        switch (idx)
        {
            case 1:
                return LimitLevel1;
            case 2:
                return LimitLevel2;
            case 3:
                return LimitLevel3;
            case 4:
                return LimitLevel4;
            case 5:
                return LimitLevel5;
            default:
                // Returns 0 for indexes outside 1 to 5.
                return 0;
        }
    }
}
