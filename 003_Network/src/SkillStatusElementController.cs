/*
 * Runs one element of a skill status. CreateElementController maps the element's numeric id to a
 * concrete subclass and stores the element and its owning status on it. StatusRun then forwards
 * each call to the Load, Reload, Timer or Unload hook chosen by the status's current run step. The
 * base hooks do nothing and return StatusNotifyType_None, so a subclass overrides only the steps
 * it needs. Subclasses read their amounts from m_Element or m_StaticElement and the skill id from
 * m_Status. Whatever notify type a hook returns goes straight back to the caller of StatusRun.
 */
using GameLib.Maths;
using UnityEngine;

public class SkillStatusElementController
{
    /// <summary>
    /// Element this controller was built from. The factory assigns the same object to this field
    /// and to m_Element. LifeProtect reads its shield amount from this field, while the attribute
    /// subclasses read m_Element.
    /// </summary>
    public StatusElement m_StaticElement;
    public StatusElement m_Element;
    /// <summary>
    /// Status that owns this element. StatusRun reads its run step without a null check, so it must
    /// be set before the first StatusRun call, which CreateElementController does. Movement
    /// subclasses also use its SkillId to find the matching skill event.
    /// </summary>
    protected SkillStatus m_Status;

    /// <summary>
    /// Only the hook that matches the current step runs on a call: a status sitting at
    /// StatusRun_Unload runs StatusRun_Unload and nothing else. A step outside the four handled
    /// values returns StatusNotifyType_None without touching accept. accept is passed through as
    /// given, and whether a null is tolerated depends on the override.
    /// </summary>
    public virtual StatusNotifyType StatusRun(EntityClientBuffStatusContainer accept)
    {
        switch(this.m_Status.m_StatusRun.step)
        {
        case StatusRunType.StatusRun_Load:
            return this.StatusRun_Load(accept);
        case StatusRunType.StatusRun_Reload:
            return this.StatusRun_Reload(accept);
        case StatusRunType.StatusRun_Timer:
            return this.StatusRun_Timer(accept);
        case StatusRunType.StatusRun_Unload:
            return this.StatusRun_Unload(accept);
        default:
            return StatusNotifyType.StatusNotifyType_None;
        }
    }
    /// <summary>
    /// No-op default for the load step. LifeProtect calls it after changing the shield, which is
    /// why its Load reports None.
    /// </summary>
    protected virtual StatusNotifyType StatusRun_Load(EntityClientBuffStatusContainer accept)
    {
        return StatusNotifyType.StatusNotifyType_None;
    }
    protected virtual StatusNotifyType StatusRun_Reload(EntityClientBuffStatusContainer accept)
    {
        return StatusNotifyType.StatusNotifyType_None;
    }
    protected virtual StatusNotifyType StatusRun_Timer(EntityClientBuffStatusContainer accept)
    {
        return StatusNotifyType.StatusNotifyType_None;
    }
    /// <summary>
    /// A subclass that changes a stat on Load must undo it here with the same op and amount, or the
    /// change stays on the owner after the status ends.
    /// </summary>
    protected virtual StatusNotifyType StatusRun_Unload(EntityClientBuffStatusContainer accept)
    {
        return StatusNotifyType.StatusNotifyType_None;
    }
        
    /// <summary>
    /// Casts elem.id to SkillStatusElementEnum and switches on it. An id that casts to
    /// SkillStatusElement_0007 yields a MoveSpeedAdd controller, and SkillStatusElement_0000 yields
    /// a plain base controller whose hooks all do nothing. Any id without a case returns null, so
    /// callers must handle a missing controller. A new element type needs both an enum member and a
    /// case here before it can be created.
    /// </summary>
    public static SkillStatusElementController CreateElementController(StatusElement elem, SkillStatus status)
    {
        SkillStatusElementController ret = null;
        // The cast does no range check; a value outside the listed members falls to the default
        // branch and gives null.
        switch((SkillStatusElementEnum)elem.id)
        {
        case SkillStatusElementEnum.SkillStatusElement_0000:
            ret = (new SkillStatusElementController());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0001:
            ret = (new SkillStatusElementController_0001_MoveForward());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0002:
            ret = (new SkillStatusElementController_0002_MoveHitEntity());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0003:
            ret = (new SkillStatusElementController_0003_FlashJump());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0004:
            ret = (new SkillStatusElementController_0004_FlashMove());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0005:
            ret = (new SkillStatusElement_0005_AttackAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0006:
            ret = (new SkillStatusElementController_0006_LifeProtect());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0007:
            ret = (new SkillStatusElementControllerSpeed_0007_MoveSpeedAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0008:
            ret = (new SkillStatusElement_0008_CriticalAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0009:
            ret = (new SkillStatusElement_0009_ResistAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0010:
            ret = (new SkillStatusElement_0010_HpSuckAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0011:
            ret = (new SkillStatusElement_0011_AntiAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0012:
            ret = (new SkillStatusElement_0012_SuperArmor());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0013:
            ret = (new SkillStatusElement_0013_Power());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0014:
            ret = (new SkillStatusElementControllerSpeed_0014_AttackSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0015:
            ret = (new SkillStatusElementControllerSpeed_0015_MoveSpeedSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0016:
            ret = (new SkillStatusElementControllerSpeed_0016_CriticalSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0017:
            ret = (new SkillStatusElementControllerSpeed_0017_ResistSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0018:
            ret = (new SkillStatusElementControllerSpeed_0018_HpSuckSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0019:
            ret = (new SkillStatusElementControllerSpeed_0019_AntiSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0020:
            ret = (new SkillStatusElement_0020_SuperArmor());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0021:
            ret = (new SkillStatusElement_0021_Power());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0022:
            ret = (new SkillStatusElementController_0022_DotDamage());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0023:
            ret = (new SkillStatusElementController_0023_UnMove());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0024:
            ret = (new SkillStatusElementController_0024_FrozenSkill());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0025:
            ret = (new SkillStatusElementController_0025_Sleep());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0026:
            ret = (new SkillStatusElementController_0026_Frozen());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0027:
            ret = (new SkillStatusElementController_0027_HitBack());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0028:
            ret = (new SkillStatusElementController_0028_Flick());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0029:
            ret = (new SkillStatusElementControllerSpeed_0029_MaxHPAdd());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0030:
            ret = (new SkillStatusElementControllerSpeed_0030_MaxHPSub());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0031:
            ret = (new SkillStatusElement_0031_AddHp());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0032:
            ret = (new SkillStatusElementController_0032_MoveForward());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0033:
            ret = (new SkillStatusElementController_0033_BeatBack());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0034:
            ret = (new SkillStatusElementController_0034_CallNpc());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0035:
            ret = (new SkillStatusElementController_0035_BeatBack());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0036:
            ret = (new SkillStatusElementController_0036_BulletNpc());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0037:
            ret = (new SkillStatusElementController_0037_ExplodeNpc());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0038:
            ret = (new SkillStatusElementController_0038_PlayerPropertyCopyNpc());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0039:
            ret = (new SkillStatusElementController_0039_AddHpOneOff());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0040:
            ret = (new SkillStatusElementController_0040_HaloSubHp());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0041:
            ret = (new SkillStatusElementController_0041_RecoverRage());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0042:
            ret = (new SkillStatusElementController_0042_UniqueSkill());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0043:
            ret = (new SkillStatusElementController_0043_SubHpOnceBuff());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0044:
            ret = (new SkillStatusElementController_0044_SubHpOnceBuff1());
            break;
        case SkillStatusElementEnum.SkillStatusElement_0045:
            ret = (new SkillStatusElementController_0045_AvoidInjury());
            break;
        default:
            break;
        }
        // Fields are filled only when a controller was created. At this point both element fields
        // refer to the same elem object.
        if(null != ret)
        {
            ret.m_StaticElement = elem;
            ret.m_Element = elem;
            ret.m_Status = status;
        }
        return ret;
    }
}
