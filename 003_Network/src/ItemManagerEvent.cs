/// <summary>
/// The item manager events an item package container listens to. Each value is the number of the
/// GlobalEvent it stands for (ItemAdd is GlobalEvent.ItemManager_AddItem, 9, and so on).
/// </summary>
public enum ItemManagerEvent
{
    ItemAdd = 9,
    ItemRemoving = 10,
    ItemRemoved = 11,
    CleanItem = 12,
    MovingItem = 13,
    MovedItem = 14,
    UpdateItem = 15,
}
