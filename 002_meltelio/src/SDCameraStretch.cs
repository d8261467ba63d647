/*
 * Sums the stretch distance of every live instance. Each instance samples its curve by the time
 * elapsed since its own Start.
 */
using UnityEngine;
using System.Collections.Generic;

//类似SDCameraShake,对base_camera的位置做偏移用来实现视角效果；

public class SDCameraStretch : MonoBehaviour 
{
    static List<SDCameraStretch> _list = new List<SDCameraStretch>();
    
    public AnimationCurve StretchCurve;
    float m_StartTime;

    public static float StretchDistance
    {
        get
        {
            float dis = 0;
            foreach (SDCameraStretch item in _list)
            {
                dis += item.Stretch;
            }
            return dis;
        }
    }

    void Start()
    {
        // An instance that fails this check is removed before it registers, so it never adds to
        // StretchDistance.
        if (!SDFXUtil.CheckIsMainPlayerValid(this))
        {
            DestroyImmediate(this);
            return;
        }
        _list.Add(this);
        m_StartTime = Time.time;
    }
    void OnDestroy()
    {
        _list.Remove(this);
    }


    /// <summary>
    /// Sampled each time it is read, so StretchDistance changes every frame as the curves advance.
    /// </summary>
    float Stretch
    {
        get
        {
            //震动时间不是以游戏时间为计算标准；
            return StretchCurve.Evaluate(Time.time - m_StartTime);
        }
    }
}
