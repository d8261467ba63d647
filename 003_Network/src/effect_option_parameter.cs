/*
 * Plain data holders for effect triggering: CacheHitEffect holds a caster, target ids, a hit wrap
 * and a trigger time, and FixedTimeEntityEffect pairs an effect name and time with targets and its
 * own EffectOptionParameter.
 */
using UnityEngine;
using anim_event_wrap;
using System.Collections.Generic;

//缓存命中特效参数
public class CacheHitEffect
{
    public ulong CasterId = 0;
    public List<ulong> Targets = new List<ulong>();
    public HitEffectTriggerWrap wrap = null;
    public float TriggerTime = 0f;
}

//特效选项参数
public class EffectOptionParameter
{
    public float HoldTime = 0f;
    public ulong CasterId = 0;
    public ulong TargetId = 0;
    public Vector3 TargetPosition = Vector3.zero;
    public string  AnimName = "";
    public bool  ForceTargetAsPosition = false;
    public uint buff_key;
    public IAnimationEventStructWrap anim_event_wrap;

    public uint SubSkillStampId = 0;

    public uint SkillId = 0;

    //浅克隆
    public EffectOptionParameter Clone()
    {
        // MemberwiseClone copies each field, so the clone shares the same anim_event_wrap object
        // with the original.
        return this.MemberwiseClone() as EffectOptionParameter;
    }
}

//定帧特效参数
public class FixedTimeEntityEffect
{
    public float time = 0;
    public string effect = "";
    public List<ulong> Targets = new List<ulong>();
    public EffectOptionParameter opt = new EffectOptionParameter();
};
