/// <summary>
/// Who may pick up an item lying on the map (MapLost.owner_type).
/// </summary>
public enum LostOwnerType : byte
{
}
