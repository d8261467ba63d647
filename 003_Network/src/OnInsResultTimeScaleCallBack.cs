/// <summary>
/// Called when the slowed-down end of an instance has played.
/// </summary>
public delegate void OnInsResultTimeScaleCallBack();
