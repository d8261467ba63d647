/// <summary>
/// Entity events of the client-run server logic that EntityEvent has no name for. The numbers sit
/// in the server range of EntityEvent, above its last member.
/// </summary>
public class GameLogicDef
{
    public enum GLEvent_Type
    {
        /// <summary>Sent to an NPC a player called up when that player dies: the NPC should go.</summary>
        DELETE_NPC_REQUEST = 10100,
    }
}
