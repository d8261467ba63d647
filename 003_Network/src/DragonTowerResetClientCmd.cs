/// <summary>
/// An empty struct: this command has no fields to fill in.
/// </summary>
public struct DragonTowerResetClientCmd
{
}
