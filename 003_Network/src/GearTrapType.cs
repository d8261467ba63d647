using UnityEngine;

public enum GearTrapType
{
    /// <summary>
    /// Zero is None, and the trap kinds run 1 to 4.
    /// </summary>
    None = 0,
    DynamicObstruct = 1, // 动态阻挡
    TrapDamage = 2, // 陷阱damage
    TrapKick = 3, // 陷阱击飞
    TrapBuff = 4, // 陷阱buff
}
