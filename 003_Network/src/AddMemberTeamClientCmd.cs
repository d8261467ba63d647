/*
 * Fills info with one TeamPlayerInfo read from the message by ReadClass.
 */
using Network;

public class AddMemberTeamClientCmd
{
    public TeamPlayerInfo info = new TeamPlayerInfo();

    public void ReadMessage(Message msg)
    {
        msg.ReadClass(info);
    }
}
