/*
 * Holds a sub-skill's configured effect and animation lists and notifies the casting entity when
 * the agent starts and when it is destroyed. Start and OnDestroy look up the caster by m_CasterId
 * and send it the matching entity event together with this component. GetSubSkillAgentInfo
 * snapshots the settings and runtime ids into a plain SubSkillAgentInfo. DestroyGameObject ends
 * the object either smoothly or immediately.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data class mirroring the agent's fields, without DestroySmoothTime.
/// </summary>
public class SubSkillAgentInfo
{
    public int SubSkillAgentId = 0;
    public int SubSkillTypeId = 0;
    public List<string> AttackEffectList = new List<string>();
    public List<string> HurtEffectList = new List<string>();
    public List<string> HurtAnimList = new List<string>();
    public bool HurtWithBeatBack = false;
    public List<string> DestroyEffectList = new List<string>();
    public bool DestroyWhenTargetCollectFinish = true;

    //runtime infomation
    public ulong m_CasterId = 0;
    public uint m_SkillId = 0;
    public uint SubSkillStampId = 0;
}

public class SDSubSkillAgent : MonoBehaviour
{
    public int SubSkillAgentId = 0;
    public int SubSkillTypeId = 0;
    public List<string> AttackEffectList = new List<string>();
    public List<string> HurtEffectList = new List<string>();
    public List<string> HurtAnimList = new List<string>();
    public bool HurtWithBeatBack = false;
    public List<string> DestroyEffectList = new List<string>();
    public bool DestroyWhenTargetCollectFinish = true;
    public float DestroySmoothTime = 0.2f;

    //runtime infomation
    [System.NonSerialized]
    [HideInInspector]
    public ulong m_CasterId = 0;
    [System.NonSerialized]
    [HideInInspector]
    public uint m_SkillId = 0;
    [System.NonSerialized]
    [HideInInspector]
    public uint SubSkillStampId = 0;

    private void Start()
    {
        SDEntityTargetEffect_ caster = SDEntityTargetEffect_.Find(m_CasterId);
        if (null != caster)
        {
            caster.SendEventToEntity((int)EntityEvent.SDSubSkillAgent_Start, this);
        }
    }

    public SubSkillAgentInfo GetSubSkillAgentInfo()
    {
        SubSkillAgentInfo info = new SubSkillAgentInfo();
        info.SubSkillAgentId = SubSkillAgentId;
        info.SubSkillTypeId = SubSkillTypeId;
        // The lists are copied, so later edits to the info leave the agent's lists unchanged.
        info.AttackEffectList = new List<string>(AttackEffectList);
        info.HurtEffectList = new List<string>(HurtEffectList);
        info.HurtAnimList = new List<string>(HurtAnimList);
        info.HurtWithBeatBack = HurtWithBeatBack;
        info.DestroyEffectList = new List<string>(DestroyEffectList);
        info.DestroyWhenTargetCollectFinish = DestroyWhenTargetCollectFinish;

        info.m_CasterId = m_CasterId;
        info.m_SkillId = m_SkillId;
        info.SubSkillStampId = SubSkillStampId;

        return info;
    }

    private void OnDestroy()
    {
        // If the caster is already gone, the destroy event is not sent.
        SDEntityTargetEffect_ caster = SDEntityTargetEffect_.Find(m_CasterId);
        if (null != caster)
        {
            caster.SendEventToEntity((int)EntityEvent.SDSubSkillAgent_Destroy, this);
        }
    }

    public void DestroyGameObject()
    {
        NcAutoDestruct tmp = gameObject.GetComponent<NcAutoDestruct>();
        if (null == tmp)
        {
            if (DestroySmoothTime > 0.01f)
            {
                SDFXUtil.AttachNcAutoDestruct(gameObject, 0.0f, DestroySmoothTime, true, true);
            }
            else
            {
                GameObject.Destroy(gameObject);
            }

            return;
        }

        // When an NcAutoDestruct is already attached, its lifetime is set to zero instead of a
        // second one being added.
        tmp.m_fLifeTime = 0.0f;
    }
}
