/// <summary>
/// One new invitation; the handler reads the event straight into et.
/// </summary>
public class AddNewInvitaEventClientCmd
{
    public InvitaEvent et = new InvitaEvent();
}
