/// <summary>
/// Called when a new invitation is added to the main player's list.
/// </summary>
public delegate void OnAddInvite(InvitaEvent data);
