/// <summary>
/// Called when the invitation list is replaced.
/// </summary>
public delegate void OnInviteList();
