/// <summary>
/// Bits of a hit's result flag as the damage display reads it (AttackResult flag, the
/// "hurt_type" of EntitySpellComponent.ShowHurtText). The client-run server sets the same bits
/// through HurtRetType and SkillHurtUIType. miss marks a hit that takes HP (a plain damage number);
/// backattack is the parry/resist display, absorb the life steal and rebound the damage sent back.
/// </summary>
public static class HurtTypeProperty
{
	public const uint none = 0;
	public const uint miss = 0x1;
	public const uint critical = 0x2;
	public const uint backattack = 0x4;
	public const uint absorb = 0x8;
	public const uint rebound = 0x10;
	public const uint dodge = 0x20;
	public const uint hurt = 0x40;
	public const uint create_patrol = 0x80;
}
