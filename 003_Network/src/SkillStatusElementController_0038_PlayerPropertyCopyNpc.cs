/*
 * Summons an NPC ahead of the target at the skill's far distance. A player's summon gets the
 * player's country and a copy of its fight properties; an NPC's summon gets neither. m_CalledNpc
 * tracks the summon, so Load can release the previous one with entity event 10001 before spawning,
 * and Unload can release it before handing on to the base class. Reload runs Load.
 */
using UnityEngine;
public class SkillStatusElementController_0038_PlayerPropertyCopyNpc : SkillStatusElementController
{
    private ulong m_CalledNpc = 0;
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        if( 0ul != m_CalledNpc )
        {
            EntityUtil.TriggerEntityEvent(m_CalledNpc,10001,null);
            m_CalledNpc = 0;
        }
        
        // Without a skill controller nothing is spawned, though any previous summon has already
        // been released.
        EntityClientSkillController skillCtrl = accept.GetComponent<EntityClientSkillController>();
        if( null == skillCtrl )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        Vector3 pos = accept.transform.position;
        
        // If the skill is not found, pos stays at the target's own position.
        EntitySkillData skillData = skillCtrl.getSkill(this.m_Status.SkillId);
        if( null != skillData )
        {
            // Prop_Distance_Far is in hundredths, so 1000 places the summon 10 units ahead unless
            // an obstacle comes first.
            float distance = skillData.getPropValue(SkillProp.Prop_Distance_Far) * 0.01f;
            Vector3 hitDes = accept.transform.position + accept.transform.forward * distance;
            
            Vector3 hit = Vector3.zero;
            if( !EntityUtil.GetFirstHitPoint(accept.transform.position,hitDes,out hit) )
            {
                hit = hitDes;
            }
            
            pos = hit;
        }
        // A position exactly at the world origin is treated as having no position, and nothing is
        // spawned.
        if( Vector3.zero == pos )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
        
        NpcDef def = new NpcDef();
        // The NPC id comes from m_Element here, not from m_StaticElement.
        def.id = (int)m_Element.space;
        NpcProperty prop = RCD.NpcProperty(def.id);
        if( null == prop )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        def.name = prop.Name;
        
        def.XYZ     =   pos;
        // The yaw goes through ConfigUtil.EulerAngleToConfig instead of being stored as raw Euler
        // degrees.
        def.Angle   =   ConfigUtil.EulerAngleToConfig(accept.transform.rotation.eulerAngles.y);
        
        EntityComponent entity = null;
        // Player and NPC targets both spawn a summon; any other entry type leaves entity null, so
        // nothing is tracked.
        if( SceneEntryType.SceneEntry_Player==entryType )
        {
            entity = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(ServerSingleInstance.GameInstance.Me, def,accept.EntityID,prop.Level);
            if( null != entity )
            {
                entity.SetValueT<Country>("Country",accept.GetValueT<Country>("Country",Country.Country_Neutral));
                
                EntityClientDamageComponent clientProp_1 = entity.GetComponent<EntityClientDamageComponent>();
                
                EntityClientDamageComponent clientProp_2 = accept.GetComponent<EntityClientDamageComponent>();
                
                if( null != clientProp_1 && null != clientProp_2 )
                {
                    // The summon takes the player's fight properties only when both sides have a
                    // damage component.
                    clientProp_1.CopyFightProperty(clientProp_2);
                }
            }
        }
        else if( SceneEntryType.SceneEntry_NPC==entryType )
        {
            entity = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(ServerSingleInstance.GameInstance.Me, def,accept.EntityID,prop.Level);
        }
        
        if( null != entity )
        {
            
            InstanceEventUtil.Event_CreateNpc(accept.EntityID,entity.EntityID,(uint)def.id,entity.GetValueT<uint>("Level",0u),m_Status.SkillId);
            // The raw EntityID is stored and later passed to TriggerEntityEvent.
            m_CalledNpc = entity.EntityID;
        }
        
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
    
    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        if( 0ul != m_CalledNpc )
        {
            // Resetting to zero stops a later Load from sending the event a second time.
            EntityUtil.TriggerEntityEvent(m_CalledNpc,10001,null);
            m_CalledNpc = 0;
        }
        
        return base.StatusRun_Unload(accept);
    }
}
