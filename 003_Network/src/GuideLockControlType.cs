/// <summary>
/// How a guide locks a control: by fixed position, by item base id or by dragon soul base id.
/// </summary>
public enum GuideLockControlType
{
    None = 0,
    FixedPosition = 1,      // 固定位置
    ItemBaseId = 2,             // 根据物品的baseid
    DragonSoulBaseId = 3        // 根据神器的baseid
}
