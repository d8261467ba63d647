/// <summary>
/// Kind of a region of a scene's position zones (SceneConfig PosZone type; 1 is a birth point).
/// </summary>
public enum MapPointType : short
{
    MapPointType_Safe = 2,
    MapPointType_TWF2 = 3,
}
