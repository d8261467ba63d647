/// <summary>
/// Kind of a region of a scene's position zones (SceneConfig PosZone type), see MapPointType.
/// </summary>
public enum PosZoneType
{
    NPC_REGION = 4,
}
