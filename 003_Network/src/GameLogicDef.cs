/// <summary>
/// Entity events and states of the game logic that EntityEvent and EntityStateIndex have no name for. The numbers sit
/// in the server range of EntityEvent, above its last member.
/// </summary>
public class GameLogicDef
{
    public enum GLEvent_Type
    {
        /// <summary>Sent to an NPC a player called up when that player dies: the NPC should go.</summary>
        DELETE_NPC_REQUEST = 10100,
        /// <summary>Sent to an entity when it starts to go away (fade out or removal).</summary>
        ENTITY_DESTROY = 10101,
    }

    /// <summary>
    /// Entity state indexes (EntityStateIndex range) the logic tests that EntityStateIndex has no
    /// name for.
    /// </summary>
    public enum GLEntityState
    {
        /// <summary>The player is drawing or sheathing a weapon.</summary>
        WEAPONSTATE_DRAW = 22,
    }
}
