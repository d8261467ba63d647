/// <summary>
/// Bits of a skill's Targets column (who an area skill may hit). 0x40 is an ordinary monster NPC,
/// tested as a plain number by EntitySkillCastProcesser.
/// </summary>
public enum TargetsType : uint
{
    TargetsType_Self = 0x1,
    TargetsType_Enemy = 0x2,
    TargetsType_Elite_Monster = 0x80,
    TargetsType_World_Boss = 0x100,
}
