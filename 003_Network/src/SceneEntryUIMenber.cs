/// <summary>
/// Ids of the scene entries created for the UI (SceneEntryType.SceneEntry_UI).
/// </summary>
public enum SceneEntryUIMenber
{
    UIMenber_6Dragon_Curr = 1,
    UIMenber_6Dragon_Blue = 2,
    UIMenber_6Dragon_Red = 3,
    UIMenber_6Dragon_Green = 4,
}
