using Network;
using UnityEngine;

/// <summary>
/// A dart cart on the map: its entry, config id, speed, time left and way points.
/// </summary>
public class MapDart
{
    public MapEntryBase map_entry_base;
    public ushort config_id;
    public ushort speed;
    public uint lefe_time;
    public ushort path_num;
    [VaryArrayLength("path_num")]
    public Coordinate3D[] path;

    /// <summary>
    /// The way points in scene coordinates; empty when none were sent.
    /// </summary>
    public Vector3[] Path
    {
        get
        {
            int n = path == null ? 0 : path.Length;
            Vector3[] ret = new Vector3[n];
            for (int i = 0; i < n; ++i)
                ret[i] = path[i].XYZ;
            return ret;
        }
    }
}
