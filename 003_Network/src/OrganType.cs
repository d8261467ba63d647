/// <summary>
/// Collision shape of an organ NPC: the first number of the npc table's CollisionBox.
/// </summary>
public enum OrganType
{
    Box = 1,
    Cylinder = 2,
    WindZoneBox = 3,
    WindZoneCircle = 4,
}
