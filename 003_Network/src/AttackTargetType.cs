/// <summary>
/// Bits of a skill's target mask (EntitySkillUtil.checkSkillTargetMask): the caster, players, the
/// dead, then one bit per NPC type from 0x8 to 0x200.
/// </summary>
[System.Flags]
public enum AttackTargetType : uint
{
    AttackTargetType_Self = 0x1,
    AttackTargetType_Player = 0x2,
    AttackTargetType_Death = 0x4,
    AttackTargetType_MonsterNpc = 0x8,
    AttackTargetType_NormalNpc = 0x10,
    AttackTargetType_ResourceNpc = 0x20,
    AttackTargetType_PkPetNpc = 0x40,
    AttackTargetType_QuestNpc = 0x80,
    AttackTargetType_FuncNpc = 0x100,
    AttackTargetType_NonPkPetNpc = 0x200,
}
