/*
 * Region and patrol-path rows from scene data. RegionDef stores position and rotation as config
 * integers and converts them to Unity values through ConfigUtil on each access. PatrolPathDef is a
 * plain id, name and patrol string.
 */
using UnityEngine;

public class RegionDef
{
    public int id = 0;
    public int area_id = 0;
    public int x = 0;
    public int y = 0;
    public int z = 0;
    public int width = 0;
    public int height = 0;
    public string name = "";
    public short type = 0;
    public short country = 0;
    public int angle = 0;

    public Vector3 XYZ
    {
        get
        {
            return ConfigUtil.ConfigToUnity3DVector(x, y, z);
        }
        set
        {
            ConfigUtil.Unity3DVectorToConfig(value, out x, out y, out z);
        }
    }

    public float Angle
    {
        get
        {
            return ConfigUtil.ConfigToEulerAngle(angle);
        }
        set
        {
            angle = ConfigUtil.EulerAngleToConfig(value);
        }
    }
}

public class PatrolPathDef
{
    public int id = 0;
    public string name = "";
    public string patrol = "";
}
