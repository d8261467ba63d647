/*
 * Keeps at most one wind zone per owner id and sums their pushes. The Add methods build a zone and
 * replace any earlier one with the same id; CheckWindZoneOffset adds each zone's speed at a point
 * and scales by deltaTime to give this frame's displacement.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcWindZoneManager : TSingleton<NpcWindZoneManager>
{
    private Dictionary<ulong, NpcWindZone> m_NpcWindZoneList = new Dictionary<ulong, NpcWindZone>();

    public void RemoveWindZone(ulong id)
    {
        // Removing an id with no zone does nothing.
        this.m_NpcWindZoneList.Remove(id);
    }

    public void AddWindZone(NpcWindZone zone)
    {
        this.m_NpcWindZoneList.Remove(zone.id);
        this.m_NpcWindZoneList[zone.id] = zone;
    }

    public void AddWindZoneCircle(ulong id,float radius,float windSpeed)
    {
        NpcWindZone zone = new NpcWindZone();
        zone.organType = OrganType.WindZoneCircle;
        zone.id = id;
        zone.WindSpeed = windSpeed;
        zone.Radius = radius;
        this.AddWindZone(zone);
    }

    public void AddWindZoneBox(ulong id, float width,float length, float windSpeed)
    {
        NpcWindZone zone = new NpcWindZone();
        zone.organType = OrganType.WindZoneBox;
        zone.id = id;
        zone.WindSpeed = windSpeed;
        zone.Width = width;
        zone.Length = length;
        this.AddWindZone(zone);
    }

    public Vector3 CheckWindZoneOffset(float deltaTime,Vector3 pos)
    {
        Vector3 speed = Vector3.zero;

        foreach (NpcWindZone windZone in this.m_NpcWindZoneList.Values)
        {
            speed += windZone.CheckZoneSpeed(pos);
        }

        // Example: two overlapping zones each pushing (0,0,5) with deltaTime 0.02 give (0,0,0.2);
        // with no zones the result is zero.
        return speed * deltaTime;
    }
}
