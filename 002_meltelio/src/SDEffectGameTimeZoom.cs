/*
 * Scales game speed with curves. Each instance registers in Start and samples its curve over real
 * time. GameTimeZoom multiplies the samples of all instances, and UpdateTimeScale writes that
 * product to Time.timeScale. An instance expires once more than ZoomTime and more than 2 seconds
 * have passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SDEffectGameTimeZoom : MonoBehaviour 
{
    static List<SDEffectGameTimeZoom> _list = new List<SDEffectGameTimeZoom>();



    //缩放时间长度；
    [Range(0.0f, 5.0f)]
    public float ZoomTime;

    //缩放时间曲线；
    public AnimationCurve ZoomCurve;

    //记录缩放时间曲线的起始时间(游戏时间)
    float m_StartTime;

    void Start()
    {
        // Instances with no usable duration or curve are removed before they register.
        if (ZoomTime < 0.0001f || ZoomCurve == null || ZoomCurve.length <= 0)
        {
            DestroyImmediate(this);
            return;
        }
        _list.Add(this);

        // Real time is used so that the time scale this class sets does not slow its own clock.
        m_StartTime = Time.realtimeSinceStartup;
    }
    void OnDestroy()
    {
        _list.Remove(this);
        
        if(_list.Count <= 0)
            UpdateEditorTimeScale(1);
    }

    float get_zoom_value(float now)
    {
        //计算已经进行时长；
        float elapse = now - m_StartTime;
        // Both limits must be passed. With ZoomTime 0.5 the instance lasts 2 s, and with ZoomTime
        // 3 it lasts 3 s. The Destroy call is deferred, and returning 1 leaves the product
        // unchanged.
        if (elapse > ZoomTime && elapse > 2.0f)
        {
            //2秒保护时间
            Destroy(this);
            return 1.0f;
        }
        return Mathf.Clamp(ZoomCurve.Evaluate(elapse), 0.0f, 10.0f);
    }

    public static float GameTimeZoom
    {
        get
        {
            //合并所有的结果，
            float ret = 1.0f;
            float now = Time.realtimeSinceStartup;
            foreach (SDEffectGameTimeZoom curve in _list)
            {
                // Each factor is clamped to 0..10. Example: two live instances at 0.5 and 0.4 give
                // a time scale of 0.2.
                ret = ret * curve.get_zoom_value(now);
            }
            if (ret < 0)
                ret = 1.0f;
            return ret;
        }
    }

    public static void UpdateTimeScale()
    {
        float timescale = GameTimeZoom;
        Time.timeScale = timescale;
    }

    static void UpdateEditorTimeScale(float zoom)
    {
    }
}
