using UnityEngine;

/// <summary>
/// An item an NPC dropped in an instance: where it lies, its base id and count.
/// </summary>
public class ItemLost
{
    public Coordinate3D pos;
    public uint item_baseid;
    public uint item_num;

    public Vector3 XYZ
    {
        get { return pos.XYZ; }
        set { pos.XYZ = value; }
    }
}
