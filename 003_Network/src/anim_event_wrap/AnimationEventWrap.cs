/*
 * Typed wrappers over an AnimationEventStruct's key=value parameter string, one class for each
 * event kind. Each wrapper keeps the struct in m_EventStruct, which must be set before use.
 * FromEventStructParameter reads named keys through the struct's indexer and converts them into
 * fields. ToEventStructParameter writes the fields back, and each write rebuilds the struct's
 * Parameter. The effect wrappers share a base class that handles the '|'-joined EffectPrefabArray
 * list, and their overrides call the base first before handling their own keys. The two weapon
 * hand wrappers have no parameters, so both their methods do nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace anim_event_wrap
{
    /* 
     * 由于内嵌的函数类型参数是字符串，尽量使该参数可读，目前格式：k1=v1|k2=v2 这种类型格式
     */ 

    /* 1. 添加特效
     * 1.1. 给自己释放特效
     */
    public class BaseEffectTriggerWrap : IAnimationEventStructWrap
    {
        /// <summary>
        /// Must be assigned before either conversion method runs, because both use it through its
        /// indexer.
        /// </summary>
        public AnimationEventStruct m_EventStruct = null;  //该类所包装的动画事件参数
        /// <summary>
        /// Rebuilt from the "EffectPrefabArray" key by FromEventStructParameter. Changes here reach
        /// the event only after ToEventStructParameter.
        /// </summary>
        public List<string> EffectPrefabArray = new List<string>();

        public virtual void FromEventStructParameter()
        {
            // Cleared first so that reading twice does not add duplicates.
            EffectPrefabArray.Clear();
            string EffectPrefabArrayString = m_EventStruct["EffectPrefabArray"];
            // A null or empty value leaves the list empty, and "a|b||c" gives three prefabs.
            if (!string.IsNullOrEmpty(EffectPrefabArrayString))
                EffectPrefabArray.AddRange(EffectPrefabArrayString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public virtual void ToEventStructParameter()
        {
            // An empty list is written as an empty string, which reads back as an empty list.
            m_EventStruct["EffectPrefabArray"] = string.Join("|", EffectPrefabArray.ToArray());
        }
    }

    public class SelfEffectTriggerWrap : BaseEffectTriggerWrap
    {
        public bool AnimEndNotify;
        public float HoldTime;

        public override void FromEventStructParameter()
        {
            base.FromEventStructParameter();

            // Convert.ToBoolean accepts "True" or "False" in any case. A null value gives false,
            // and any other text throws FormatException.
            AnimEndNotify = System.Convert.ToBoolean(m_EventStruct["AnimEndNotify"]);
            // Convert.ToSingle parses with the current culture, and float.ToString on the write
            // side formats with it too. A null value gives 0.
            HoldTime = System.Convert.ToSingle(m_EventStruct["HoldTime"]);
         }

        public override void ToEventStructParameter()
        {
            base.ToEventStructParameter();

            m_EventStruct["AnimEndNotify"] = AnimEndNotify.ToString();
            m_EventStruct["HoldTime"] = HoldTime.ToString();
        }
    }

    /*1.2. 给攻击释放者(目标)释放特效    */
    public class TargetEffectTriggerWrap : BaseEffectTriggerWrap
    {
        public bool AnimEndNotify;
        public float HoldTime;

        /// <summary>
        /// Reads and writes the same keys as SelfEffectTriggerWrap.
        /// </summary>
        public override void FromEventStructParameter()
        {
            base.FromEventStructParameter();

            AnimEndNotify = System.Convert.ToBoolean(m_EventStruct["AnimEndNotify"]);
            HoldTime = System.Convert.ToSingle(m_EventStruct["HoldTime"]);
        }

        public override void ToEventStructParameter()
        {
            base.ToEventStructParameter();

            m_EventStruct["AnimEndNotify"] = AnimEndNotify.ToString();
            m_EventStruct["HoldTime"] = HoldTime.ToString();
        }
    }

    // 受击特效，可以根据动画{"hurt", "hurt_back", "hurt_float"}和效果(蓝色)来播放
    public class HitEffectTriggerWrap : BaseEffectTriggerWrap
    {
        public bool HitScaleFrame;     // 是否受击放慢
        public bool HitPauseAnim;      // 是否受击暂停动画
        /// <summary>
        /// Starts at 1, but FromEventStructParameter replaces it with 0 when the key's value is
        /// null.
        /// </summary>
        public float ScaleValue = 1.0f;          // 受击时间缩放比例
        public float DuraTime;         // 受击缩放比例持续时间 
        public bool HitBack;
        public bool HitShake;
        public List<string> HurtAnimArray = new List<string>(); 

        public override void FromEventStructParameter()
        {
            base.FromEventStructParameter();

            HitScaleFrame = System.Convert.ToBoolean(m_EventStruct["HitScaleFrame"]);
            HitPauseAnim = System.Convert.ToBoolean(m_EventStruct["HitPauseAnim"]);
            ScaleValue = System.Convert.ToSingle(m_EventStruct["ScaleValue"]);
            DuraTime = System.Convert.ToSingle(m_EventStruct["DuraTime"]);

            HitBack = System.Convert.ToBoolean(m_EventStruct["HitBack"]);
            HitShake = System.Convert.ToBoolean(m_EventStruct["HitShake"]);

            // Cleared before parsing, as EffectPrefabArray is, so repeated reads do not pile up
            // entries.
            HurtAnimArray.Clear();
            string HurtAnimArrayString = m_EventStruct["HurtAnimArray"];
            if (!string.IsNullOrEmpty(HurtAnimArrayString))
                HurtAnimArray.AddRange(HurtAnimArrayString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public override void ToEventStructParameter()
        {
            base.ToEventStructParameter();

            m_EventStruct["HitScaleFrame"] = HitScaleFrame.ToString();
            m_EventStruct["HitPauseAnim"] = HitPauseAnim.ToString();
            m_EventStruct["ScaleValue"] = this.ScaleValue.ToString();
            m_EventStruct["DuraTime"] = this.DuraTime.ToString();

            m_EventStruct["HitBack"] = this.HitBack.ToString();
            m_EventStruct["HurtAnimArray"] = string.Join("|", HurtAnimArray.ToArray());
            m_EventStruct["HitShake"] = this.HitShake.ToString();
        }

        /// <summary>
        /// Shared static array of four names. Its first entry is the literal string "&lt;null&gt;",
        /// not a null reference.
        /// </summary>
        static public string[] HurtAnim = { "<null>", "hurt" , "hurt_back", "hurt_float"};
	}

	// 飞行道具受击特效，特效挂接节点与动画的挂接节点相同
	public class FlyEffectHitTriggerWrap : BaseEffectTriggerWrap
	{
        public bool HitBack;
        public bool HitShake;
        public List<string> HurtAnimArray = new List<string>();
        public List<string> TargetHurtEffectList = new List<string>(); 
        public List<string> TargetHitNullEffectList = new List<string>();

        public override void FromEventStructParameter()
        {
            base.FromEventStructParameter();

            // Each of the three '|' lists is read the same way as the base list: cleared, then
            // filled by splitting the value if it is not empty.
            HurtAnimArray.Clear();
            string HurtAnimArrayString = m_EventStruct["HurtAnimArray"];
            if (!string.IsNullOrEmpty(HurtAnimArrayString))
                HurtAnimArray.AddRange(HurtAnimArrayString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

            TargetHurtEffectList.Clear();
            string HurtEffectListString = m_EventStruct["TargetHurtEffectList"];
            if (!string.IsNullOrEmpty(HurtEffectListString))
                TargetHurtEffectList.AddRange(HurtEffectListString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

            TargetHitNullEffectList.Clear();
            string HitNullEffectListString = m_EventStruct["TargetHitNullEffectList"];
            if (!string.IsNullOrEmpty(HitNullEffectListString))
                TargetHitNullEffectList.AddRange(HitNullEffectListString.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

            // The booleans are read last, so a bad value here throws only after all three lists
            // have been rebuilt.
            HitBack = System.Convert.ToBoolean(m_EventStruct["HitBack"]);
            HitShake = System.Convert.ToBoolean(m_EventStruct["HitShake"]);
        }

        public override void ToEventStructParameter()
        {
            base.ToEventStructParameter();

            m_EventStruct["HurtAnimArray"] = string.Join("|", HurtAnimArray.ToArray());
            m_EventStruct["TargetHurtEffectList"] = string.Join("|", TargetHurtEffectList.ToArray());
            m_EventStruct["TargetHitNullEffectList"] = string.Join("|", TargetHitNullEffectList.ToArray());
            m_EventStruct["HitBack"] = HitBack.ToString();
            m_EventStruct["HitShake"] = HitShake.ToString();
        }
    }

    //攻击暂停 
    public class PauseSecondsWrap : IAnimationEventStructWrap
    {
        public AnimationEventStruct m_EventStruct = null;  //该类所包装的动画事件参数
        public float DuraTime;

        public void FromEventStructParameter()
        {
            // This class implements the interface directly, so there is no base list to clear and
            // only DuraTime is read.
            DuraTime = System.Convert.ToSingle(m_EventStruct["DuraTime"]);
        }

        public void ToEventStructParameter()
        {
            m_EventStruct["DuraTime"] = DuraTime.ToString();
        }
    }

    // 变速
    public class AnimationSpeedScaleWrap : IAnimationEventStructWrap
    {
        public AnimationEventStruct m_EventStruct = null;  //该类所包装的动画事件参数
        public float ScaleValue;
        public float DuraTime;

        public void FromEventStructParameter()
        {
            ScaleValue = System.Convert.ToSingle(m_EventStruct["ScaleValue"]);
            DuraTime = System.Convert.ToSingle(m_EventStruct["DuraTime"]);
        }

        public void ToEventStructParameter()
        {
            // Written with the current culture, the same one ToSingle uses to read them back.
            m_EventStruct["ScaleValue"] = ScaleValue.ToString();
            m_EventStruct["DuraTime"] = DuraTime.ToString();
        }
    }

    // 动画倒退
    public class AnimFrameRewindWrap : IAnimationEventStructWrap
    {
        public AnimationEventStruct m_EventStruct = null;  //该类所包装的动画事件参数
        public float RewindFrame;
        /// <summary>
        /// Starts at 1, but FromEventStructParameter replaces it with 0 when the value is null.
        /// </summary>
        public int Count = 1;

        public void FromEventStructParameter()
        {
            RewindFrame = System.Convert.ToSingle(m_EventStruct["RewindFrame"]);
            // Parsed as a float and cut toward zero, so "2.9" gives 2 and "-1.5" gives -1.
            // Count.ToString writes it back as a whole number.
            Count = (int)System.Convert.ToSingle(m_EventStruct["Count"]);
        }

        public void ToEventStructParameter()
        {
            m_EventStruct["RewindFrame"] = RewindFrame.ToString();
            m_EventStruct["Count"] = Count.ToString();
        }
    }

    // 武器转手
    public class WeaponHandOverWrap : IAnimationEventStructWrap
    {
        public AnimationEventStruct m_EventStruct = null;

        /// <summary>
        /// This event stores no parameters, so nothing is read.
        /// </summary>
        public void FromEventStructParameter()
        {
        }

        public void ToEventStructParameter()
        {
        }
    }

    // 武器还手
    public class WeaponHandBackWrap : IAnimationEventStructWrap
    {
        public AnimationEventStruct m_EventStruct = null;

        /// <summary>
        /// As with WeaponHandOverWrap, there is nothing to convert in either direction.
        /// </summary>
        public void FromEventStructParameter()
        {
        }

        public void ToEventStructParameter()
        {
        }
    }
}
