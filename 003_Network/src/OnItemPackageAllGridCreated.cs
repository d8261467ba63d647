/// <summary>
/// Called when a package container has built its grids.
/// </summary>
internal delegate void OnItemPackageAllGridCreated(UIItemPackageContainerBase container);
