/// <summary>
/// Animation layers a state may be put on; a higher layer overrides the lower ones.
/// </summary>
public enum AnimationLayerPriority
{
    normal = 0,
    highest = 10,
}
