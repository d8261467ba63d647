using UnityEngine;

/// <summary>
/// Steps are numbered 0 to 7, and zero means no state.
/// </summary>
public enum FBStatusStep
{
    NONE_FB_STEP = 0,       // 没有状态
    WAIT_BATTLE_STEP = 1,   // 等待战斗
    BATTLE_FB_STEP = 2,     // 战斗中
    BATTLE_FINISH_FB_STEP = 3,     // 战斗结束,等待客户端发送请求
    DELAY_CLOSE_FB_STEP = 4,    // 倒计时关闭副本
    CLOSE_FB_STEP = 5,  // 关闭副本
    WAIT_NEXT_MAP_FB_STEP = 6,  // 等待跳转下一场景
    WAIT_PVP_AREA_STEP = 7, // 等待地图布置泡泡等
}
