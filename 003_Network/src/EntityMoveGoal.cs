/// <summary>
/// The goal of an entity's movement: a plain move, an attack or a skill release, with None at 0.
/// </summary>
public enum EntityMoveGoal
{
    None = 0,
    Move = 1,
    Attack = 2,
    ReleaseSkill = 3,
}
