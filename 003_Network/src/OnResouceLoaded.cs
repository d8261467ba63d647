/// <summary>
/// Called when a requested resource has loaded (or failed: resState says which), with the caller's data.
/// </summary>
public delegate void OnResouceLoaded(ResourceState resState, object userData);
