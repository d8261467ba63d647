/*
 * Deals one hit of damage on load or reload, as a flat amount or a percentage of MaxHP, and
 * returns a PK attribute change notice.
 */
using UnityEngine;
public class SkillStatusElementController_0043_SubHpOnceBuff : SkillStatusElementController
{
    
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        uint hurt = 0;
        // A non-zero space means a flat amount. Zero means a percentage of the "MaxHP" value: 8000
        // with value 10 gives 800.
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
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
}
