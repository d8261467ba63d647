/*
 * Computes the wind velocity one NPC-owned zone applies at a point. It is zero when the owner
 * entity is gone, its "OgranState" is 0, or the point lies outside; otherwise a circle pushes away
 * from its centre and a box pushes along the owner's forward.
 */
using UnityEngine;

public class NpcWindZone
{
    public ulong id;
    public float WindSpeed;

    /// <summary>
    /// Radius and Width both read param1 and Length reads param2; organType decides which meaning
    /// applies.
    /// </summary>
    public OrganType organType;
    public float param1;
    public float param2;
    public float Radius
    {
        get{ return param1; }
        set{ param1 = value; }
    }

    public float Width
    {
        get { return param1; }
        set { param1 = value; }
    }
    public float Length
    {
        get { return param2; }
        set { param2 = value; }
    }

    public Vector3 CheckZoneSpeed(Vector3 point)
    {
        EntityBaseComponent baseComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(this.id);
        if (null == baseComponent) return Vector3.zero;

        if(baseComponent.GetValueT<uint>("OgranState", 0) == 0)
            return Vector3.zero;

        Vector3 pos = baseComponent.transform.position;
        Vector3 dir = (point - pos);

        if (OrganType.WindZoneCircle == this.organType)
        {
            if (dir.magnitude > this.Radius) return Vector3.zero;
            // Example: Radius 3, WindSpeed 5, point 2 units from the centre gives 5 units/s
            // outward; at the exact centre the direction is zero and so is the push.
            return dir.normalized * WindSpeed;
        }
        if (OrganType.WindZoneBox == this.organType)
        {
            // The box is centred on the owner; projecting onto forward and right ignores the
            // vertical offset, so height never takes a point out of the box.
            Vector3 l0 = Vector3.Project(dir, baseComponent.transform.forward);
            if (l0.magnitude > this.Length * 0.5f) return Vector3.zero;
            Vector3 l1 = Vector3.Project(dir, baseComponent.transform.right);
            if (l1.magnitude > this.Width * 0.5f) return Vector3.zero;
            return baseComponent.transform.forward * WindSpeed;
        }
        return Vector3.zero;
    }
}
