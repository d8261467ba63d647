/// <summary>
/// Layers of animation events. Events of the common layer (0) always fire; the others fire only
/// while their layer is active on the entity (EntityComponent.ActiveAnimEventLayer). BuffLayer_0
/// to BuffLayer_3 are consecutive, so they can be walked with ++. InvalideLayer means no layer.
/// </summary>
public enum AnimationEventLayer
{
    InvalideLayer = -1,
    CommonLayer = 0,
    SkillLayer_0 = 1,
    BuffLayer_0 = 2,
    BuffLayer_1 = 3,
    BuffLayer_2 = 4,
    BuffLayer_3 = 5,
}
