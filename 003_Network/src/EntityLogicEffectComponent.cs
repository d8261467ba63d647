/*
 * Records the ID of the last entity reported by the touch-click event; OnInit resets it to 0 and
 * subscribes to that event.
 */
using UnityEngine;

// 实体逻辑表现组件
public class EntityLogicEffectComponent : EntityComponent   
{
    public override void OnInit()
    {
        lastEntityId = 0;
        RegisterEvent((int)EntityEvent.OnTouchClickEntity, OnTouchClickEntity);
    }

    public override void OnShutDown()
    {

    }

    //更新上次选中对象
    void OnTouchClickEntity(object arg)
    {
        // The event argument must be a boxed ulong entity ID.
        ulong entityId = (ulong)arg;
        if (lastEntityId != entityId)
        {
            lastEntityId = entityId;
        }
    }

    #region member

    /// <summary>
    /// ID of last click entity
    /// </summary>
    private ulong lastEntityId;

    #endregion
}
