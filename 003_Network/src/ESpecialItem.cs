/// <summary>
/// Base ids of items the code asks for by name.
/// </summary>
public enum ESpecialItem
{
    EI_SkillResetItem = 30001,
}
