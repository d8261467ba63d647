/// <summary>
/// The skills of a player entity (main player or robot): shortcut keys, the skill being cast and
/// the skill data by id.
/// </summary>
public interface IPlayerSkillComponent
{
	ushort[] SkillShortcutKey { get; }

	ushort[] CurrentSkillShortCutKey { get; }

	ushort CurCastSkillId { get; }

	bool HasCombo { get; }

	ClientSkillData _GetSkillData(ushort skillId);
}
