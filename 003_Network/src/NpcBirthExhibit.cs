/// <summary>
/// How an NPC shows its birth (the npc table's BirthExhibit): effect and/or "birth" animation.
/// </summary>
public enum NpcBirthExhibit
{
    None = 0,
    EffectNoAnim = 1,
    AnimNoEffect = 2,
    NoEffectNoAnim = 3,
}
