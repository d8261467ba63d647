/*
 * Drives timed changes to an entity's material through a shared change record. Start resolves
 * which entity the component is attached to and seeds the record from the curves at time 0. Each
 * LateUpdate evaluates the options chosen by ChangeOption at progress p and sends the record to
 * the entity. The component removes itself once p passes 1 or the entity is gone. OnDestroy sends
 * the record once more with ChangeOption 0.
 */
using UnityEngine;

/// <summary>
/// This is the event payload. A single instance is reused and sent every frame.
/// </summary>
public class SDEntityMaterialChangeInfo
{
    public uint ChangeOption;

    public float RimWidth;
    public Color RimColor = Color.white;

    public Color AdditiveColor = Color.black;
    public float Alpha = 1f;
}

public class SDControlEntityMaterial : MonoBehaviour
{
    //指定颜色变化曲线；
    public const int ChangeRimColor = 0;
    public const int ChangeRimWidth = 1;
    public const int ChangeAdditiveColor = 2;
    public const int ChangeAlpha = 3;

    public int ChangeOption;
    public Gradient RimColor;
    public AnimationCurve RimWidth;
    public Gradient AdditiveColor;
    public AnimationCurve Alpha;

    /// <param name="duration">持续时长</param>
    public float Duration = 2.0f;
    float m_StartTime;

    //所需参数;
    ulong AttachEntity;
    SDEntityMaterialChangeInfo m_ChangeInfo;

    public void Start()
    {
        if (ChangeOption == ChangeRimColor || Duration <= 0.001f)
        {
            DestroyImmediate(this);
            return;
        }

        // The entity id is looked up in this order: an SDEntityTargetEffect_ in the parents, then
        // a tracker on this object, then a tracker in the parents. The tracker cases are confirmed
        // with Find. If no tracker is found, AttachEntity stays 0 and Find(0) decides.
        SDEntityTargetEffect_ root = GetComponentInParent<SDEntityTargetEffect_>();
        if (null != root)
        {
            AttachEntity = root.EntityId;
        }
        else
        {
            SDEntityEffectTracker tracker = GetComponent<SDEntityEffectTracker>();
            if (null != tracker)
            {
                AttachEntity = tracker.EntityID;
            }
            else
            {
                tracker = GetComponentInParent<SDEntityEffectTracker>();
                if (null != tracker)
                {
                    AttachEntity = tracker.EntityID;
                }
            }

            if (null == SDEntityTargetEffect_.Find(AttachEntity))
            {
                DestroyImmediate(this);
                return;
            }
        }

        m_StartTime = Time.time;
        // The record is created only after every early exit. OnDestroy treats a null record as
        // meaning Start never finished, so nothing is sent in that case.
        m_ChangeInfo = new SDEntityMaterialChangeInfo();
        m_ChangeInfo.ChangeOption = (uint)ChangeOption;
        // All four values are seeded, whether or not their option is selected.
        m_ChangeInfo.RimColor = RimColor.Evaluate(0);
        m_ChangeInfo.RimWidth = RimWidth.Evaluate(0);
        m_ChangeInfo.AdditiveColor = AdditiveColor.Evaluate(0);
        m_ChangeInfo.Alpha = Alpha.Evaluate(0);
    }

    public void LateUpdate()
    {
        float now = Time.time;

        // Example: with Duration 2 and 1.5 s elapsed, p is 0.75. Once more than 2 s have passed, p
        // exceeds 1 and the component is removed. A p of exactly 1 is still applied.
        float p = (now - m_StartTime) / Duration;
        if (p > 1)
        {
            DestroyImmediate(this);
            return;
        }

        SDEntityTargetEffect_ root = SDEntityTargetEffect_.Find(AttachEntity);
        if (null == root)
        {
            DestroyImmediate(this);
            return;
        }

        uint option = (uint)ChangeOption;
        if (CoreUtility.MaskTst(option, ChangeRimColor))
        {
            m_ChangeInfo.RimColor = RimColor.Evaluate(p);
        }
        if (CoreUtility.MaskTst(option, ChangeRimWidth))
        {
            m_ChangeInfo.RimWidth = RimWidth.Evaluate(p);
        }
        if (CoreUtility.MaskTst(option, ChangeAdditiveColor))
        {
            m_ChangeInfo.AdditiveColor = AdditiveColor.Evaluate(p);
        }
        if (CoreUtility.MaskTst(option, ChangeAlpha))
        {
            m_ChangeInfo.Alpha = Alpha.Evaluate(p);
        }

        root.SendEventToEntity((int)EntityEvent.SDChangeEntityMaterial, m_ChangeInfo);
    }

    public void OnDestroy()
    {
        if (null == m_ChangeInfo)
            return;

        SDEntityTargetEffect_ root = SDEntityTargetEffect_.Find(AttachEntity);
        if (null == root)
        {
            return;
        }

        // The last evaluated values are sent with no options set.
        m_ChangeInfo.ChangeOption = 0;
        root.SendEventToEntity((int)EntityEvent.SDChangeEntityMaterial, m_ChangeInfo);
    }

    /// <summary>
    /// These are display labels, listed in the order of the constants 0 to 3.
    /// </summary>
    public static string[] ChangeOptionString = new string[]
        {
            "外环色",
            "外环宽度",
            "附加色",
            "透明值"
        };
}
