/// <summary>
/// Called when an invitation already in the list is received again.
/// </summary>
public delegate void OnUpdateInvite(InvitaEvent data);
