using UnityEngine;

/// <summary>
/// The player's own place on one ranking and the objects of the rank panel that show it.
/// </summary>
public class MyRankingCache
{
    public GameObject dataObj;
    public GameObject buttonObj;
    public uint rank;
    public RankingCache myData;
}
