/*
 * Holds a patrol definition and its parsed waypoints. parse_me fills PartolList from def.patrol.
 * parse_partol_list splits the text on '#' into points and on ';' into coordinates. It keeps only
 * entries with exactly three parts, parses each part as an int and converts it with
 * ConfigUtil.ConfigToUnity3DVector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PatrolPath
{
    private List<Vector3> m_PartolList = new List<Vector3>();
    public List<Vector3> PartolList
    {
        get { return m_PartolList; }
        set { m_PartolList = value; }
    }

    public PatrolPathDef def = new PatrolPathDef();

    public void parse_me()
    {
        parse_partol_list(m_PartolList, def.patrol);
    }

    public static void parse_partol_list(List<Vector3> PartolList, string patrol)
    {
        // Clearing first makes repeated calls replace the list instead of appending to it. Null or
        // empty text leaves the list empty.
        PartolList.Clear();

        if (string.IsNullOrEmpty(patrol))
        {
            return;
        }

        char[] seg0 = new char[] { '#' };
        char[] seg1 = new char[] { ';' };

        string[] _PartolArray = patrol.Split(seg0, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < _PartolArray.Length; i++)
        {
            string[] _PosArray = _PartolArray[i].Split(seg1, StringSplitOptions.RemoveEmptyEntries);

            // For example, "1;2;3#4;5" yields one point, because the two-part entry is skipped.
            if (_PosArray.Length == 3)
            {
                int  _x = 0;
                int  _y   = 0;
                int  _z = 0;

                // A failed TryParse leaves 0, so "a;2;3" converts as (0, 2, 3).
                int.TryParse(_PosArray[0], out _x);
                int.TryParse(_PosArray[1], out _y);
                int.TryParse(_PosArray[2], out _z);                
                PartolList.Add(ConfigUtil.ConfigToUnity3DVector(_x, _y, _z));
            }
        }
    }
}
