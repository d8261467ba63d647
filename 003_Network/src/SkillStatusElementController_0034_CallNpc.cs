/*
 * Summons a configured number of NPCs around the target. If the status has a duration, entity
 * event 10001 fires on all of them when that time runs out. m_StaticElement.space is the NPC
 * config id and m_StaticElement.value is the count. Each summon takes the target's country and yaw
 * and is reported through Event_CreateNpc with the status's skill id. Reload calls Load, so every
 * reload spawns a fresh group with its own timer.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillStatusElementController_0034_CallNpc : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        int value = (int)m_StaticElement.space;
        
        // An unknown config id spawns nothing.
        NpcProperty prop = RCD.NpcProperty(value); 
        if( null == prop )
        {
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        int _idx = (int)m_StaticElement.value;
        
        List<ulong> idList = new List<ulong>();
        
        Vector3 pos = accept.transform.position;
        // A count of 0 spawns nothing; idList then stays empty and no timer is set.
        for (int i = 0; i < _idx; i++)
        {
            NpcDef def = new NpcDef();
            def.id = (int)m_StaticElement.space;
            def.name = prop.Name;
            
            // Each summon lands at a random offset of up to 2 units on x and z, with y kept at the
            // target's height.
            Vector3 temp = pos + new Vector3(Random.Range(-2f,2f),0,Random.Range(-2f,2f));
            def.XYZ = temp;
            
            Vector3 value1 = Vector3.zero;
            // If something is hit between the target and the offset point, the summon is placed at
            // that hit instead.
            if( EntityUtil.GetFirstHitPoint(pos,temp,out value1) )
            {
                def.XYZ = value1;
            }
            
            def.Angle = accept.transform.rotation.eulerAngles.y;
            
            EntityComponent entity = TSingleton<ServerSingleInstance.GameNpcManager>.Me.CreateNpc1(ServerSingleInstance.GameInstance.Me, def,accept.EntityID,prop.Level);
            if( null != entity )
            {
                InstanceEventUtil.Event_CreateNpc(accept.EntityID,entity.EntityID,(uint)def.id,entity.GetValueT<uint>("Level",0u),m_Status.SkillId);
                
                entity.SetValueT<Country>("Country",accept.GetValueT<Country>("Country",Country.Country_Neutral));
                
                // Only the ids of NPCs actually created are collected for the timer.
                idList.Add(entity.EntityID);
            }
        }

        
        // Entry.Time is scaled by 0.001 when the timer is added, so 5000 gives a 5-second delay.
        if( this.m_Status.Entry.Time > 0 && idList.Count > 0 )
        {
            // The delegate captures this call's idList, so it acts on exactly the summons made
            // here.
            UtilTimer.OnTimerCallback OnCallback = delegate()
            {
                foreach( ulong id in idList )
                {
                    EntityUtil.TriggerEntityEvent(id,10001,null);
                }
            };

            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer( m_Status.Entry.Time*0.001f,OnCallback,false);
        }
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
    
}
