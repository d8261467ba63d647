/// <summary>
/// 龙魂石 DragonSoulStone.csv, keyed by (id, level): a stone's look and what it adds (rates in
/// tenths of a percent).
/// </summary>
public class DragonSoulStone
{
    public int id;
    public int level;
    public byte quality;
    public string Icon = "";
    public uint exp;
    public uint expp;
    public string PropertyTextKey = "";
    public string FloatPropertyText = "";
    public ushort crit;
    public ushort anti;
    public ushort resist;
    public ushort vampire;
    public uint AddTranslateTime;
}
