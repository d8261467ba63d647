/// <summary>
/// Called by AssetBundleStore when a requested bundle has loaded (or its wait gave up).
/// </summary>
public delegate void AssetBundleStateLoaded(AssetBundleState ab, object user_data);
