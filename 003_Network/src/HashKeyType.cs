/// <summary>
/// Which table a HashKey subclass keys.
/// </summary>
public enum HashKeyType
{
    HashKeyType_Skill,
    HashKeyType_Shop,
    HashKeyType_Shape,
    HashKeyType_EquipStrengthen,
}
