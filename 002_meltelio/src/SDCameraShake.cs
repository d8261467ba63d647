/*
 * Builds a camera shake offset from the animation curves of every live instance. Each instance
 * adds itself to a static list in Start and leaves it in OnDestroy. A camera driver calls
 * GetAllShakeResult once per frame; this zeroes one shared six-slot array and has each instance
 * add its curve values, scaled down by distance from the camera vehicle. The array is reused on
 * every call, so its contents must be read before the next call.
 */
using UnityEngine;
using System.Collections.Generic;

//在相机上挂这样一脚本，完成相机特效逻辑;
//该脚本对摄像机自身的矩阵进行扰动，做震动效果;

public class SDCameraShake : MonoBehaviour
{
    /// <summary>
    /// Holds only instances whose Start has run and whose OnDestroy has not.
    /// </summary>
    static List<SDCameraShake> _list = new List<SDCameraShake>();

    //所有相机震动的累加结果；
    static float[] AllShakeResult = new float[6];
    /// <summary>
    /// Each value is also the slot index in the result array: three translation slots, then three
    /// Euler rotation slots.
    /// </summary>
    public enum ShakeAxisEnum : int
    {
        TransX = 0,
        TransY,
        TransZ,
        RotatX,
        RotatY,
        RotatZ,
    }
    [System.Serializable]
    public struct ShakeInfo
    {
        public ShakeAxisEnum Axis;
        public float ValueScale;
        public AnimationCurve Curve;
    }
    public ShakeInfo[] ShakeList;
    public float MaxDistance = 10;

    float m_StartTime;

    public static float[] GetAllShakeResult()
    {
        for (int i = 0; i < 6; ++i)
        {
            AllShakeResult[i] = 0;
        }
        foreach (SDCameraShake item in _list)
        {
            item.AddResult(AllShakeResult);
        }
        return AllShakeResult;
    }

    void Start()
    {
        _list.Add(this);
        m_StartTime = Time.time;

        // Only negative values are reset to 10.
        if (MaxDistance < 0)
        {
            MaxDistance = 10;
        }
    }
    void OnDestroy()
    {
        _list.Remove(this);
    }

    void AddResult(float[] finalResult)
    {
        //震动时间不是以游戏时间为计算标准；
        float elapse = Time.time - m_StartTime;
        float sserial = 1.0f;
        if (null != SDCameraSystem.Me)
        {
            //与摄像机距离越大，震动程度越小；10米之外视为不予响应；
            sserial = 1 - Mathf.Clamp01(Vector3.Distance(transform.position, SDCameraSystem.Me.CameraVehiclePosition) / MaxDistance);
        }

        foreach (ShakeInfo info in ShakeList)
        {
            // Example: MaxDistance 10 at 4 units away gives sserial 0.6, so a curve value of 2
            // with ValueScale 0.5 adds 0.6 to the slot.
            finalResult[(int)info.Axis] += info.Curve.Evaluate(elapse) * info.ValueScale * sserial;
        }
    }
}
