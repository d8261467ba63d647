/// <summary>
/// Sprite names of the seven guild icons.
/// </summary>
public static class GuildIcon
{
    public static string GetGuildIcon(int index)
    {
        if (index < 0 || index >= 7)
            index = 0;
        return "GuildIcon_" + index;
    }
}
