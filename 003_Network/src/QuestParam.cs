/*
 * Holds quest parameters. Me fetches record 1 and keeps it in a static. The two lookup methods
 * each parse a "level=value;..." string into a dictionary on their first call and reuse it
 * afterwards. getAwardQuestNpcLevel draws a random value between a level's entry and the next
 * level's entry.
 */
using System;
using System.Collections.Generic;
public class QuestParam
{
    public int id;//int类型，数值唯一

    public string AwardQuestProbability = "";
    public int AwardQuestDailyTimesLimit;
    public string AwardRefreshHour = "";
    public string AwardRefreshStone = "";
    public string AwardPriseParam = "";
    public string AwardQuestNpcLevel = "";
    public string TeamQuestLotteryStone = "";

    Dictionary<int, int> _AwardQuestNpcLevel=null;
    Dictionary<int, int> _AwardPriseParam = null;

    static QuestParam _Me = null;

    public int getAwardQuestNpcLevel(int lev)
    {
        if (_AwardQuestNpcLevel == null)
        {
            _AwardQuestNpcLevel = new Dictionary<int, int>();
            string[] _temp = AwardQuestNpcLevel.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in _temp)
            {
                int[] _temp2 = CoreStringTools.StringToInts(s, '=');
                if (2 == _temp2.Length)
                {
                    // Indexer assignment means a repeated level keeps its last value instead of
                    // throwing.
                    _AwardQuestNpcLevel[_temp2[0]]= _temp2[1];
                }
            }
        }

        int _itemCount = -1;
        if (!_AwardQuestNpcLevel.TryGetValue(lev, out _itemCount))
        {
            // A level missing from the table gives 0.
            return 0;
        }
        int _itemCountEx = -1;
        if (!_AwardQuestNpcLevel.TryGetValue(lev + 1, out _itemCountEx))
        {
            // The highest listed level has no next entry, so its own value is returned unchanged.
            return _itemCount;
        }

        // Int Random.Range excludes the upper bound. With "5=10;6=15", level 5 gives a value from
        // 10 to 14.
        return UnityEngine.Random.Range(_itemCount, _itemCountEx);
    }

    public int getAwardPriseParam(int lev)
    {
        if (_AwardPriseParam == null)
        {
            _AwardPriseParam = new Dictionary<int, int>();
            string[] _temp = AwardPriseParam.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in _temp)
            {
                int[] _temp2 = CoreStringTools.StringToInts(s, '=');
                if (2 == _temp2.Length)
                {
                    _AwardPriseParam[_temp2[0]] = _temp2[1];
                }
            }
        }

        int _itemCount = 0;
        if (!_AwardPriseParam.TryGetValue(lev, out _itemCount))
        {
            return 0;
        }
        return _itemCount;
    }

    /// <summary>
    /// A null result is not cached, so a missing record 1 is looked up again on every access.
    /// </summary>
    public static QuestParam Me
    {
        get 
        {
            if (_Me == null)
            {
                _Me = RCD.SelectDic<int, QuestParam>(1);
            }
            return _Me;
        }
    }
}
