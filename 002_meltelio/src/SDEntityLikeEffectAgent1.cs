/*
 * Raises static callbacks when an agent starts and when it is destroyed, passing the agent itself.
 * The string and layer fields are data for the subscribers to read.
 */
using UnityEngine;

//根据Mono脚本的逻辑模拟Entity(除了特效其他都一样)
public class SDEntityLikeEffectAgent1 : MonoBehaviour
{
    public string EffectModel = "";                                 //特效模型文件
    public string BirthAnim = "";                                   //出生动画(仅做事件分发，播放逻辑由程序来控制,可以为空)
    public string LoopAnim = "";                                    //循环动画(仅做事件分发，播放逻辑由程序来控制,可以为空)
    public string DeathAnim = "";                                   //死亡动画(仅做事件分发，播放逻辑由程序来控制,可以为空)

    [HideInInspector]
    public int EventLayer = 0;                                      //事件发送层
    
    public delegate void MonoEventCallback( SDEntityLikeEffectAgent1 agent );
    /// <summary>
    /// These callbacks are static, so one subscriber list serves every agent. With no subscribers,
    /// the null checks make both hooks do nothing.
    /// </summary>
    public static MonoEventCallback onStart;
    public static MonoEventCallback onDestroy;
    private void Start()
    {
        //触发起始回调
        if (onStart != null)
        {
            onStart(this);
        }
    }
    private void OnDestroy()
    {
        //触发销毁回调
        if (onDestroy != null)
        {
            onDestroy(this);
        }
    }
}
