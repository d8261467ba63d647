namespace ServerSingleInstance
{
    /// <summary>
    /// First number of a stage's finish condition (the instance table's FinishCondition,
    /// "type=param1=param2" per stage): no monster left, param2 kills of NPC param1, or every other
    /// player dead.
    /// </summary>
    public enum InstanceFinishType
    {
        EMPTY_NPC_FINISH_TYPE = 0,
        KILL_NPC_FINISH_TYPE = 1,
        KILL_PLAYER_FINISH_TYPE = 2,
    }
}
