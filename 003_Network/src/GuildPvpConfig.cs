using System.Collections.Generic;

/// <summary>
/// Holds one guild PvP reward tier and parses its award string once into a cached list.
/// </summary>
public class GuildPvpConfig
{
    public byte Id;
    public string Name = "";
    public uint LowBid;
    public string AwardItem = "";

    private List<AwardItem> _Awards = new List<AwardItem>();
    public List<AwardItem> Awards
    {
        get
        {
            // The cache is refilled only while empty, so a string with no valid entries is parsed
            // again on every read.
            if (_Awards.Count == 0)
            {
                string[] sawards = AwardItem.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int idx = 0, max = sawards.Length; idx < max; idx++)
                {
                    uint[] getValue = CoreStringTools.StringToUInts(sawards[idx], '=');
                    //数据检查 不检查大小,如果长度不够,则此段数据为废弃数据
                    if (getValue.Length >= 2)
                    {
                        AwardItem temp = new AwardItem();
                        temp.item_id = getValue[0];
                        temp.item_num = getValue[1];
                        _Awards.Add(temp);
                    }
                }
            }
            // Returns the cached list itself, so a caller that changes it changes later reads too.
            return _Awards;
        }
    }
}
