/// <summary>
/// ExpandMaxScale starts at 1.0, while every other field starts at zero.
/// </summary>
public class SubSkillType
{
    public int Id;
    public uint DelayTime;// 延迟伤害
    public uint CollectInterval;// 碰撞检测间隔
    public ushort CollectCount;// 碰撞检测次数
    public byte CollectedDestroy;// 收集结束后,关闭子技能
    public byte DestroyOnEffectAgentDestroy;
    public ushort RangeType;// 范围类型
    public int Radius;// 半径
    public int Length;// 长度
    
    public float ExpandTime;// 扩散时间
    public int ExpandWidth;// 扩散宽度
    public float ExpandMaxScale = 1.0f;// 扩散缩放上限
}
