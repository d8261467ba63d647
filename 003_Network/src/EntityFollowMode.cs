/// <summary>
/// Ways an entity follows, from None at 0 through RushTo at 5.
/// </summary>
public enum EntityFollowMode
{
    None = 0,
    FollowDir = 1,
    FollowPath = 2,
    BaetBack = 3,
    SnapeBack = 4,
    RushTo = 5,
}
