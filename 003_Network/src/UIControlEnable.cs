/// <summary>
/// Holds one UI control's unlock rule; CheckLevelValid reports whether the main player's level
/// reaches the required Level.
/// </summary>
public class UIControlEnable
{
    public int Id;
    public string PanelName = "";
    public string ControlPath = "";
    public int Level;
    public int GuideId;

    public bool Hide;

    public bool CheckLevelValid()
    {
        MainPlayerBaseComponent mpbc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // Returns false when the main player has no base component.
        if (null == mpbc)
            return false;

        // A stored level of 10 against Level 12 returns false; a missing "Level" value reads as 0,
        // and a Level of 0 or below always passes.
        if (mpbc.GetValueT<uint>("Level", 0u) < Level)
            return false;

        return true;
    }
}
