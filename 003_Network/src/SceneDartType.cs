/// <summary>
/// First value of a scene's auto-fight goal: kill the NPC of the given id.
/// </summary>
public enum SceneDartType
{
    Scene_Kill_SpecifyId = 1,
}
