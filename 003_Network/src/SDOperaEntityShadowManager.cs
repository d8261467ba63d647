/*
 * A shadow manager for scene opera actors. Awake sets the decal offset, decal cap and radius, and
 * stores the instance in Me1. Only SceneOperaActorEntity ids report a shadow. The per-entity pass
 * sets shadows only for objects on the "SDOpera" layer.
 */
using UnityEngine;


public class SDOperaEntityShadowManager : EntityShadowManager
{
    public static SDOperaEntityShadowManager Me1;     // 静态变量可以使用其他类名，方便代码理解和修改

    protected override void Awake()
    {
        m_DECAL_OFFSET = 0.01f;
        m_MAX_DECAL = 20;
        this.RADIUS = 6.0f;
        Me1 = this;
    }

    protected override bool has_shadow(ulong id)
    {
        var _Type = EntityUtil.GetEntityType(id);
        if (SceneEntryType.SceneOperaActorEntity == _Type)
        {
            return true;
        }

        return false;
    }

    protected override bool ForeachEntities_SetShadow(EntityComponent entity)
    {
        if (entity.gameObject.layer == LayerMask.NameToLayer("SDOpera"))
        {
            SetEntityShadow(entity.EntityID, entity.transform.position);
        }
        return true;
    }
}
