/// <summary>
/// 龙魂石炼魂 DragonSoulStoneProcedu.csv, keyed by id (the quality): what a refining costs.
/// </summary>
public class DragonSoulStoneProcedu
{
    public int id;
    public string Cost = "";
    public uint CostMoney;
}
