/*
 * Spawns a ring of eight copies of a configured NPC around the target, one every 45 degrees from
 * its facing. Each copy stands at the skill's far distance or at the first obstacle before it.
 * Every copy gets the target's fight properties and its own one-shot timer that sends entity event
 * 10001 to it. Reload calls Load, so each reload spawns another ring.
 */
using UnityEngine;
public class SkillStatusElementController_0042_UniqueSkill : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        EntityClientSkillController skillCtrl = accept.GetComponent<EntityClientSkillController>();
        if( null == skillCtrl )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        EntitySkillData skillData = skillCtrl.getSkill(this.m_Status.SkillId);
        if( null != skillData )
        {
            // Prop_Distance_Far is in hundredths, so 600 gives a ring radius of 6 units unless an
            // obstacle comes first.
            float distance = (float)(uint)skillData.getPropValue(SkillProp.Prop_Distance_Far) * 0.01f;
            
            // i from 0 to 7 gives yaw offsets of 0, 45, and so on up to 315 degrees.
            for( int i = 0;i < 8;++i )
            {
                
                Vector3 realForward = Quaternion.Euler(0,45*i,0) * accept.transform.forward;
                realForward.Normalize();
                
                Vector3 hitDes = accept.transform.position + realForward * distance;
                
                Vector3 hit = Vector3.zero;
                if( !EntityUtil.GetFirstHitPoint(accept.transform.position,hitDes,out hit) )
                {
                    hit = hitDes;
                }
                
                Vector3 pos = hit;
            
                SceneEntryType entryType = EntityUtil.GetEntityType(accept.EntityID);
                
                NpcDef def = new NpcDef();
                def.id = (int)m_Element.space;
                NpcProperty prop = RCD.NpcProperty(def.id);
                // The same id is looked up on every pass, so a missing config returns on the first
                // pass and nothing is spawned.
                if( null == prop )
                {
                    return StatusNotifyType.StatusNotifyType_None;
                }
                def.name = prop.Name;
                
                def.XYZ     =   pos;
                def.Angle   =   accept.transform.rotation.eulerAngles.y;
                
                
                EntityComponent entity = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(ServerSingleInstance.GameInstance.Me, def,accept.EntityID,prop.Level);
                if( null != entity )
                {
                    
                    InstanceEventUtil.Event_CreateNpc(accept.EntityID,entity.EntityID,(uint)def.id,entity.GetValueT<uint>("Level",0u),m_Status.SkillId);
                    
                    // A new local is made on each pass and captured by that pass's delegate, so
                    // each timer addresses its own NPC.
                    ulong calledNpcId = entity.EntityID;
             
                    EntityClientDamageComponent clientProp_1 = entity.GetComponent<EntityClientDamageComponent>();
                    
                    EntityClientDamageComponent clientProp_2 = accept.GetComponent<EntityClientDamageComponent>();
                    
                    if( null != clientProp_1 && null != clientProp_2 )
                    {
                        clientProp_1.CopyFightProperty(clientProp_2);
                    }
                    
                    if( null != entity )
                    {
                        UtilTimer.OnTimerCallback OnTimerCallback = delegate()
                        {
                            EntityUtil.TriggerEntityEvent(calledNpcId,10001,null);
                        };
                        // The timer delay is m_Element.value as given, with no scaling applied
                        // here.
                        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer( m_Element.value,OnTimerCallback,false);
                    }
                }
            }
        }
        
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
}
