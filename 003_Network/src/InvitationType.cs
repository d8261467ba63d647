/// <summary>
/// Kind of an invitation (InvitaEvent.type).
/// </summary>
public enum InvitationType : byte
{
}
