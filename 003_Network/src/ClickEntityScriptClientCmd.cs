/// <summary>
/// Payload that carries one SkillTarget, the entity in the field entity.
/// </summary>
public struct ClickEntityScriptClientCmd
{
    public SkillTarget entity;
}
