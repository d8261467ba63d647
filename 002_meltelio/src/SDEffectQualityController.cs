/*
 * Shows or hides tagged effect objects by the global effect quality. Each instance registers in
 * Awake and applies the current level right away. Setting CurrentQuality re-applies the level to
 * every registered instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class SDEffectQualityController : MonoBehaviour 
{
    public SDEffectQuality m_Quality;

    public static SDEffectQuality ms_CurrentQuality = SDEffectQuality.None;

    public static SDEffectQuality CurrentQuality
    {
        get { return SDEffectQualityController.ms_CurrentQuality; }
        set
        {
            SDEffectQualityController.ms_CurrentQuality = value;

            //根据效果等级，更新对象激活状态；
            foreach (SDEffectQualityController item in LIST.ToArray())
            {
                item.QualityChanged();
            }
        }
    }
    static List<SDEffectQualityController> LIST = new List<SDEffectQualityController>();

    void Awake()
    {
        LIST.Add(this);

        QualityChanged();
    }

    void OnDestroy()
    {
        LIST.Remove(this);
    }

    void QualityChanged()
    {
        //布局字段任何行为均不用影响
        if (SDEffectQuality.Default == m_Quality)
            return;

        // At LowHide, objects tagged LowHide or MiddleHide are hidden. At MiddleHide, only
        // MiddleHide objects are hidden. At any other level, every object not tagged Default is
        // shown.
        bool bActive = true;

        if (SDEffectQuality.LowHide == CurrentQuality)
        {
            if (SDEffectQuality.LowHide == m_Quality)
                bActive = false;
            else if (SDEffectQuality.MiddleHide == m_Quality)
                bActive = false;
        }
        else if (SDEffectQuality.MiddleHide == CurrentQuality)
        {
            if (SDEffectQuality.MiddleHide == m_Quality)
                bActive = false;
        }

        gameObject.SetActive(bActive);
    }
}
