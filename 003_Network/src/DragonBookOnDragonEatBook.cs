/// <summary>
/// Feeds num skill books to the skill in a slot of a dragon soul.
/// </summary>
public class DragonBookOnDragonEatBook
{
    public ushort dragon_soul_this_id;
    public uint skill_type;
    public uint num;
    public uint[] other_book_this_id;
}
