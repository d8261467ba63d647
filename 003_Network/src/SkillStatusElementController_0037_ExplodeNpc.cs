/*
 * Spawns one configured NPC at a player's position and tracks its id so entity event 10001 can be
 * sent to it later. m_CalledNpcId is the only state. Load first sends the event to any previous
 * summon and clears the id, then spawns a new one. Unload sends the event to the tracked summon.
 * Reload runs Load, so a reload replaces the summon instead of adding a second one.
 */
using UnityEngine;

public class SkillStatusElementController_0037_ExplodeNpc : SkillStatusElementController
{
    
    /// <summary>
    /// Zero means no summon is being tracked.
    /// </summary>
    protected ulong m_CalledNpcId = 0;
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        // This runs before the player check, so even a load on a non-player target releases a
        // previous summon.
        if( 0ul != m_CalledNpcId )
        {
            EntityUtil.TriggerEntityEvent(m_CalledNpcId,10001,null);
            m_CalledNpcId = 0ul;
        }
        
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        // Only players get a summon.
        if( SceneEntryType.SceneEntry_Player!=entryType )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        NpcDef def = new NpcDef();
        def.id = (int)m_StaticElement.space;
        NpcProperty prop = RCD.NpcProperty(def.id); 
        if( null == prop )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        def.name = prop.Name;
        
        // The summon is placed exactly at the player's position and yaw, with no offset or
        // obstacle check.
        def.XYZ     =   accept.transform.position;
        def.Angle   =   accept.transform.rotation.eulerAngles.y;
        
        EntityComponent entity = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(ServerSingleInstance.GameInstance.Me, def,accept.EntityID,prop.Level);
        if( null != entity )
        {
            InstanceEventUtil.Event_CreateNpc(accept.EntityID,entity.EntityID,(uint)def.id,entity.GetValueT<uint>("Level",0u),m_Status.SkillId);
            // The stored id is EntityUtil.GetEntityId of the entity's id, and later
            // TriggerEntityEvent calls use this value.
            m_CalledNpcId = EntityUtil.GetEntityId(entity.EntityID);
            
            entity.SetValueT<Country>("Country",accept.GetValueT<Country>("Country",Country.Country_Neutral));
        }
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
    
    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        // 卸载时一定要销毁掉 创建的怪物
        if( 0ul != m_CalledNpcId )
        {
            EntityUtil.TriggerEntityEvent(m_CalledNpcId,10001,null);
        }
        return StatusNotifyType.StatusNotifyType_None;
    }
}
