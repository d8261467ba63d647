/// <summary>
/// Sound clip ids of announcements.
/// </summary>
public enum ConstAnnouncement
{
    REQUEST_TEAM = 40,
}
