/*
 * Variant of EntityTransComponent that plays configurable idle, walk or run clips directly each
 * time the follow mode is set.
 */
using UnityEngine;

public class SDActorTransComponent : EntityTransComponent
{
    public string m_IdleAnimName = "idle";
    public string m_RunAnimName = "run";
    public string m_WalkAnimName = "walk";

    /// <summary>
    /// Replaces the base logic entirely, with no speed reload, delta reset or move flags. None
    /// plays idle unless paralysed or frozen; other modes play walk below speed 3 and run
    /// otherwise, and play nothing while shaking.
    /// </summary>
    protected override void set_follow_mode(EntityFollowMode mode)
    {        
        m_ArriveDesCallback = null;
        m_followMode = mode;
        if (mode == EntityFollowMode.None)
        {
            if (!HasEntityState(EntityStateIndex.ES_PARALYSIS) && !HasEntityState(EntityStateIndex.ES_FROZEN)) CrossFadeAnimation(m_IdleAnimName);
        }
        else
        {
            if (EntityUtil.HasMoveFlag(this, 0x00010000)) return; //摇晃的状态不切换动作
            string animName = m_RunAnimName;
            if (m_EntitySpeed < 3f) animName = m_WalkAnimName;
            CrossFadeAnimation(animName);
        }
    }
}
