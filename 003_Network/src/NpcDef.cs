/*
 * Serializable NPC placement read from a scene file. Position and facing are stored as config
 * integers and exposed as Unity values through ConfigUtil conversions in both directions. region
 * is a '|'-separated list that is parsed each time Regions is read.
 */
using System;
using UnityEngine;

/// <summary>
/// 场景文件中Npc信息
/// </summary>
[Serializable]
public class NpcDef
{
	public int id = 0;
	public string name = "";
	public int groupid = 0;
    public string region = "";
	public string patrol = "";
    public int areaid = 0;
    public int x = 0; 
    public int y = 0; 
    public int z = 0; 
    public int dir = 0; 
    public short bosstype = 0;
    public short birth_type = 0; 
    public int fresh_type = 0; 

    public Vector3 XYZ
    {
        get
        {
            return ConfigUtil.ConfigToUnity3DVector(x, y, z);
        }
        set
        {
            // The setter overwrites x, y and z together.
            ConfigUtil.Unity3DVectorToConfig(value, out x, out y, out z);
        }
    }

    public float Angle
    {
        get
        {
            return ConfigUtil.ConfigToEulerAngle(dir);
        }
        set
        {
            dir = ConfigUtil.EulerAngleToConfig(value);
        }
    }

    public int[] Regions
    {
        get
        {
            return CoreStringTools.StringToInts(region, '|');
        }
    }

    public NpcDef Clone()
    {
        // MemberwiseClone makes a shallow copy. Every field is a value type or a string, so the
        // copy shares no mutable state with the original.
        return this.MemberwiseClone() as NpcDef;
    }
}
