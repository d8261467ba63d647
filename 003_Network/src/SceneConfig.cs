/*
 * One scene's NPC configuration as NpcConfigManager fills it from JSON: regions, global patrol
 * paths and NPC definitions. Every lookup is a linear scan in list order. Regions of type 1 serve
 * as birth points. When nothing matches, the lookups return Vector3.zero or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneConfig
{
    public int id;
    public List<RegionDef> PosZone = new List<RegionDef>();
    public List<PatrolPathDef> GlobalPatrol = new List<PatrolPathDef>();
    public List<NpcDef> NpcSet = new List<NpcDef>();

    /// <summary>
    /// The first path with a matching id wins. Null means there is no match.
    /// </summary>
    public PatrolPathDef getGlobalPatrol(int id)
    {
        foreach (PatrolPathDef patrol in GlobalPatrol)
        {
            if (patrol.id == id)
                return patrol;
        }

        return null;
    }

    public RegionDef getNpcArea(int area_id)
    {
        foreach (RegionDef def in PosZone)
        {
            if (def.area_id == area_id)
                return def;
        }

        return null;
    }

    /// <summary>
    /// Collects every type 1 region and picks one at random. Int Random.Range excludes its maximum,
    /// so the index stays within 0 to Count-1.
    /// </summary>
    public Vector3 GetRandomBirthPoint()
    {
        List<RegionDef> regions = new List<RegionDef>();
        foreach (RegionDef region in PosZone)
        {
            if (region.type == 1)
            {
                regions.Add(region);
            }
        }

        if (regions.Count <= 0)
        {
            return Vector3.zero;
        }

        int index = UnityEngine.Random.Range(0, regions.Count);

        return regions[index].XYZ;
    }

    /// <summary>
    /// Compares region.type with the enum value cast to short. The first match wins, and no match
    /// gives Vector3.zero.
    /// </summary>
    public Vector3 GetRegionTypePosition(MapPointType type)
    {
        foreach (RegionDef region in PosZone)
        {
            if (region.type == (short)type)
            {
                return region.XYZ;
            }
        }
        return Vector3.zero;
    }

    public Vector3 GetFirstBirthPoint()
    {
        foreach (RegionDef region in PosZone)
        {
            if (region.type == 1)
            {
                return region.XYZ;
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Runs the same scan as GetFirstBirthPoint but returns the region itself, or null.
    /// </summary>
    public RegionDef GetFirstBirthRegion()
    {
        foreach (RegionDef region in PosZone)
        {
            if (region.type == 1)
            {
                return region;
            }
        }

        return null;
    }
}
