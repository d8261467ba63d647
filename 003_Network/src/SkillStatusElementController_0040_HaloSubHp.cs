/*
 * Halo status that makes its holder cast a configured skill at its own position on each timer
 * tick. Load only copies m_Element.value into the status run data, and only when the status has an
 * attacker. Reload repeats Load.
 */
using UnityEngine;
public class SkillStatusElementController_0040_HaloSubHp : SkillStatusElementController
{
    
    //光环扣血
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        // 光环的buff必须使用释放者身上
        if( 0ul == m_Status.attacker )
        {
            // With no attacker, the value is not recorded.
            return StatusNotifyType.StatusNotifyType_None;
        }
        
        m_Status.m_StatusRun.value = m_Element.value;
        return StatusNotifyType.StatusNotifyType_None;
    }
    
    protected override StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return this.StatusRun_Load(accept);
    }
    
    protected override StatusNotifyType StatusRun_Timer(EntityClientBuffStatusContainer accept)
    {
        EntityClientSkillController skillCtrl = accept.GetComponent<EntityClientSkillController>();
        
        AttackSkillClientCmd cmd = new AttackSkillClientCmd();
        // The skill id comes from m_StaticElement.space and the level from m_Element.value, and
        // the cast is centred on the holder. The tick does not repeat Load's attacker check.
        cmd.skill_id  = (ushort)m_StaticElement.space;
        cmd.SkillLevel = (ushort)m_Element.value;
        cmd.des_pos.XYZ = accept.transform.position;
        skillCtrl.ForceCastSkillNoCheck(cmd);
        return StatusNotifyType.StatusNotifyType_None;
    }
}
