/*
 * Deals the same flat-or-percentage damage as the load-time variant, but only when the status is
 * unloaded.
 */
using UnityEngine;
public class SkillStatusElementController_0044_SubHpOnceBuff1 : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        uint hurt = 0;
        // A non-zero space means a flat amount. Zero means a percentage of "MaxHP": 6000 with
        // value 5 gives 300.
        if( m_StaticElement.space != 0u )
        {
            hurt = m_StaticElement.value ;
        }
        else
        {
            hurt = accept.GetValueT<uint>("MaxHP",0u)*m_StaticElement.value/100u;
        }
        
        EntityClientDamageComponent prop = accept.GetComponent<EntityClientDamageComponent>();
        
        prop.subHp(hurt,0);
        
        return StatusNotifyType.StatusNotifyType_PkAttribute;
    }
}
