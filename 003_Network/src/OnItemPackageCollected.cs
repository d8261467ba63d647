/// <summary>
/// Called when a package container has collected and laid out its items.
/// </summary>
internal delegate void OnItemPackageCollected(UIItemPackageContainerBase container);
