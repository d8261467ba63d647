/*
 * Holds one legend quest row. getStarTargetData parses StarTargetData once into star targets of
 * three unsigned values and caches the list.
 */
using System;
using System.Collections.Generic;
public class QuestLegend
{
    /// <summary>
    /// A compile-time constant taken from InstanceResultPanel.LegendConditionNum.
    /// </summary>
    public const int TargetNum = (int)InstanceResultPanel.LegendConditionNum;
    public int id;//int类型，数值唯一
    public int Level;
    public string Name = "";
    public string Goal = "";
    public string Award = "";
    public string StarTarget = "";
    public string StarAward = "";
    public string StarTargetData = "";
    public uint InstanceId;
    List<QuestLegendStarTarget> _data = null;
    public List<QuestLegendStarTarget> getStarTargetData()
    {
        // Built on the first call only, so later changes to StarTargetData are not seen.
        if (_data == null)
        {
            _data = new List<QuestLegendStarTarget>();
            string[] _temp = StarTargetData.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in _temp)
            {
                uint[] _temp2 = CoreStringTools.StringToUInts(s, '=');
                // For example, "1=2=3;4=5" gives one target (1, 2, 3), because the two-value entry
                // is skipped.
                if (3 == _temp2.Length)
                {
                    _data.Add(new QuestLegendStarTarget() { type = _temp2[0], param_1 = _temp2[1], param_2 = _temp2[2] });
                }
            }
        }
        return _data;
    }
}
