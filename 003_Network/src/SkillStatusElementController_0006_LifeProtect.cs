/*
 * Adds m_StaticElement.value to the owner's HP shield on Load and removes the same amount on
 * Unload. Reload and Timer leave the shield untouched.
 */
using UnityEngine;

public class SkillStatusElementController_0006_LifeProtect : SkillStatusElementController
{
    protected override StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        accept.addStatusHpShield(m_StaticElement.value);
        return base.StatusRun_Load(accept);
    }
    protected override StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        accept.subStatusHpShield(m_StaticElement.value);
        return base.StatusRun_Unload(accept);
    }
}
