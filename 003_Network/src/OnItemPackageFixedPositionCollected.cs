/// <summary>
/// Called when a fixed-position package has put its items into their grids.
/// </summary>
internal delegate void OnItemPackageFixedPositionCollected(UIItemPackageFixedPosition container);
