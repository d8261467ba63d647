/// <summary>
/// Feeds num other skill books to a skill book in the bag.
/// </summary>
public class DragonBookEatBook
{
    public uint book_this_id;
    public uint num;
    public uint[] other_book_this_id;
}
