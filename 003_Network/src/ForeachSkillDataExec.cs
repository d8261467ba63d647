/// <summary>
/// Per-skill callback that takes one ClientSkillData and returns nothing.
/// </summary>
public delegate void ForeachSkillDataExec(ClientSkillData skillData);
