/// <summary>
/// Ids of entities the UI makes for itself (scene entry type SceneEntry_UI).
/// </summary>
public enum EntityType_ : uint
{
    EntityType_Demo = 1,
}
