/// <summary>
/// Defines a delegate type that takes a clip name together with an NGUIX_AudioClipLoaded callback.
/// </summary>
public delegate void NGUIX_AudioClipRequestHandler(string clipName, NGUIX_AudioClipLoaded on_load);
