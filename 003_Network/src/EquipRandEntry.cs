/*
 * Holds one random-entry row and answers, per item quality, the second number of that quality's
 * ';' string. The lookup table is static, so all instances share it.
 */
using System.Collections.Generic;

public class EquipRandEntry
{
    public byte id;
    public string S = "";
    public string A = "";
    public string B = "";
    public string C = "";
    public string D = "";

    /// <summary>
    /// Static: the first instance read fills it from its own S to D strings, and every later
    /// instance, whatever its strings, reads those same values.
    /// </summary>
    private static Dictionary<ItemQualityType, uint> m_MaxProperty = new Dictionary<ItemQualityType, uint>();
    public uint this[ItemQualityType quality]
    {
        get
        {
            // Filling runs only while the table is empty, so after the first read later reads
            // never parse again.
            if (m_MaxProperty.Count == 0)
            {
                m_MaxProperty.Add(ItemQualityType.ItemQualityType_S, GetQualityMaxPropertyNum(S));
                m_MaxProperty.Add(ItemQualityType.ItemQualityType_A, GetQualityMaxPropertyNum(A));
                m_MaxProperty.Add(ItemQualityType.ItemQualityType_B, GetQualityMaxPropertyNum(B));
                m_MaxProperty.Add(ItemQualityType.ItemQualityType_C, GetQualityMaxPropertyNum(C));
                m_MaxProperty.Add(ItemQualityType.ItemQualityType_D, GetQualityMaxPropertyNum(D));
            }
            uint propertyNum = 0;
            // A quality missing from the table leaves propertyNum at 0.
            m_MaxProperty.TryGetValue(quality, out propertyNum);
            return propertyNum;
        }
    }

    uint GetQualityMaxPropertyNum(string s)
    {
        if (string.IsNullOrEmpty(s))
            return 0;
        // An input like "3;6" returns 6; null, empty or single-value strings give 0.
        uint[] valueS = CoreStringTools.StringToUInts(s, ';');
        if (valueS == null || valueS.Length < 2)
            return 0;
        return valueS[1];
    }
}
