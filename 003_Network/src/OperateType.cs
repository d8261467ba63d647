/// <summary>
/// The operations on an equipment, in the order of OperateEquipPanel's tabs; SelectMaterial is the
/// material picker.
/// </summary>
public enum OperateType
{
    OperateType_Strengthen = 0,
    OperateType_UpQuality = 1,
    OperateType_DaMo = 2,
    OperateType_FuMo = 3,
    OperateType_SelectMaterial = 4,
}
