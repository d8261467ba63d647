/*
 * Turns an NPC table entry into either a navmesh obstacle or a wind zone for this entity. On init
 * it destroys any CapsuleCollider and then reacts to LogicID. Collidable entries get a carving
 * NavMeshObstacle sized from the table. Non-collidable entries of a wind-zone type are registered
 * with NpcWindZoneManager. The OgranState property enables the obstacle only when it equals 1.
 * Shutdown removes the wind zone by the id saved at init and destroys the obstacle.
 */
using UnityEngine;


class OrganCollisionComponent : EntityComponent
{
    ulong m_id;
    public override void OnPreInit()
    {
        m_id = 0;
        // Must be 0u rather than 0, because OnOgranStateChanged unboxes the value as uint.
        SetAddProperty("OgranState", 0u);
    }

    public override void OnInit()
    {
        // Kept so that OnShutDown removes the wind zone under the same id it was added with.
        m_id = EntityID;

        CapsuleCollider comp = GetComponent<CapsuleCollider>();
        if (comp)
        {
            UnityEngine.GameObject.DestroyImmediate(comp);
        }
        ConnectProperty("LogicID", OnLogicIdChanged);
        OnLogicIdChanged("LogicID", null, GetPropertyValue("LogicID"));

        ConnectProperty("OgranState", OnOgranStateChanged);
        OnOgranStateChanged("OgranState", null, GetPropertyValue("OgranState"));
    }

    public override void OnShutDown()
    {
        TSingleton<NpcWindZoneManager>.Me.RemoveWindZone(m_id);
        m_id = 0;
        NavMeshObstacle mNavMeshObstacle = GetComponent<NavMeshObstacle>();
        if (mNavMeshObstacle)
        {
            UnityEngine.GameObject.DestroyImmediate(mNavMeshObstacle);
        }
    }

    public void OnOgranStateChanged(string property, object oldValue, object newValue)
    {
        uint state = (uint)newValue;
        NavMeshObstacle comp = GetComponent<NavMeshObstacle>();
        if (comp)
        {
            // Any state other than 1 disables the obstacle. With no obstacle yet, SetCollider
            // applies the state later.
            comp.enabled = (1 == state);
        }
    }

    /// <summary>
    /// 根据障碍物类型创建对应的组件
    /// </summary>
    /// <param name="type">障碍物类型</param>
    /// <param name="width">障碍物宽</param>
    /// <param name="length">障碍物长</param>
    public void SetCollider(OrganType type, float width, float length)
    {
        uint state = this.GetValueT<uint>("OgranState", 0);

        NavMeshObstacle nav = GetComponent<NavMeshObstacle>();
        if (null == nav)
        {
            nav = gameObject.AddComponent<NavMeshObstacle>();
        }
        // Zero thresholds make the carve follow any movement of the obstacle at once.
        nav.carving = true;
        nav.carvingMoveThreshold = 0.0f;
        nav.carvingTimeToStationary = 0.0f;

        if (type == OrganType.Cylinder)
        {
            // Table sizes are in hundredths, so r 150 gives radius 1.5. Height is fixed at 8 for
            // both shapes. Any other type keeps the shape the obstacle already had.
            nav.shape = NavMeshObstacleShape.Capsule;
            nav.radius = width;
            nav.height = 8.0f;
        }
        else if (OrganType.Box == type)
        {
            nav.shape = NavMeshObstacleShape.Box;
            nav.size = new Vector3(width, 8, length);
        }

        nav.enabled = (1 == state);
    }

    public void OnLogicIdChanged(string property, object oldValue, object newValue)
    {
        NpcProperty npc = RCD.NpcProperty((int)(uint)newValue);
        if (null == npc) return;

        int r;
        int len;
        OrganType type = (OrganType)npc.CollisionBoxParse(out r, out len);
        // A negative parse result means no usable shape, and nothing is created.
        if(type < 0) return;

        if (npc.Collision)
        {
            SetCollider((OrganType)type, r / (100.0f), len / 100.0f);
        }
        else
        {
            // A non-collidable entry of any other type creates neither an obstacle nor a wind
            // zone. The move speed is converted from table units for the zone.
            if (OrganType.WindZoneCircle == type)
            {
                TSingleton<NpcWindZoneManager>.Me.AddWindZoneCircle(EntityID, r / (100.0f), ConfigUtil.ConfigToUnity3DSpeed(npc.Mvspd));
            }
            else if (OrganType.WindZoneBox == type)
            {
                TSingleton<NpcWindZoneManager>.Me.AddWindZoneBox(EntityID, r / (100.0f), len / 100.0f, ConfigUtil.ConfigToUnity3DSpeed(npc.Mvspd));
            }
        }
    }
}
