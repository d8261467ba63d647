/// <summary>
/// Called when an entity moved by EntityTransComponent reaches its destination.
/// </summary>
public delegate void OnArrivedDestination();
