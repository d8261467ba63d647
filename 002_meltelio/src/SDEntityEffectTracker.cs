/*
 * Binds an effect object to a caster id and a target id. It subscribes to the static
 * SDEntityTargetEffect_.OnEntityRemoved and removes itself when either entity is removed. When
 * destroyed, it raises a global event if CasterId is ulong.MaxValue. Otherwise it tells the
 * caster, or the target if the caster is not found, that the tracker is gone.
 */
using UnityEngine;

public class SDEntityEffectTracker : MonoBehaviour
{
    /// <summary>
    /// This is another name for TargetId.
    /// </summary>
    public ulong EntityID { get { return TargetId; } set { TargetId = value; } }
    
    /// <summary>
    /// 用于在效果末端，用于服务器确认片段效果已经被销毁；
    /// </summary>
    [HideInInspector]
    public ulong CasterId;

    [HideInInspector]
    public ulong TargetId;

    [HideInInspector]
    public int ForceDestroyEvent = 0;

    [HideInInspector]
    public object m_UserData;

    //强制销毁脚本附加的效果；
    public virtual void ForceEffectDestroy()
    {
        if (null == gameObject)
        {
            DestroyImmediate(this);
            return;
        }

        //从挂接处分离渲染节点
        transform.SetParent(null);

        // The object is detached from its parent first, so it no longer follows the entity while
        // SDFXUtil.AttachNcAutoDestruct handles it.
        SDFXUtil.AttachNcAutoDestruct(gameObject, 0, 0.2f, true, false);

        DestroyImmediate(this);
    }

    public virtual void Awake()
    {
        // This subscription is paired with the removal in OnDestroy. Without that pair, the static
        // event would keep calling a destroyed component.
        SDEntityTargetEffect_.OnEntityRemoved += OnEntityRemoved;
    }

    protected virtual void OnEntityRemoved(ulong entity_id)
    {
        //如果本脚本所属实体被销毁，则删除本对象；
        if (entity_id == CasterId || entity_id == TargetId)
        {
            Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        SDEntityTargetEffect_.OnEntityRemoved -= OnEntityRemoved;

        if (ulong.MaxValue == CasterId)
        {
            FXUtil.TriggerGlobalEvent((int)GlobalEvent.EffectTrackerDestroy, this);

            return;
        }

        SDEntityTargetEffect_ is_caster_alive = null;
        // A zero id is never looked up, and the caster takes priority over the target.
        if (0 != CasterId)
        {
            is_caster_alive = SDEntityTargetEffect_.Find(CasterId);
        }
        if (null == is_caster_alive && 0 != TargetId)
        {
            is_caster_alive = SDEntityTargetEffect_.Find(TargetId);
        }

        if (is_caster_alive)
        {
            is_caster_alive.SendEventToEntity((int)EntityEvent.EffectTrackerDestroy, this);
        }
    }
}
