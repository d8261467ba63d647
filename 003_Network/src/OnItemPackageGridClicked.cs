/// <summary>
/// Called when a grid of an item package is clicked.
/// </summary>
internal delegate void OnItemPackageGridClicked(UIItemGrid grid);
