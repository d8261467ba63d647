namespace NpcLogic
{
    /// <summary>
    /// MoveMent_Random is 0, so an unset field means random movement.
    /// </summary>
    public enum MoveMentType
    {
        MoveMent_Random = 0,    //随机
        MoveMent_GoHome,        //回家(当前点BirthPosition)
        MoveMent_Follow,        //跟随(某个人或者某个PatrolName)
        MoveMent_Chase,         //追人(某个人)
        MoveMent_Patrol,        //某个巡逻路线上的移动
        MoveMent_NONE,
    }

    public enum PatrolState
    {
        Patrol_Not_GoOn,		//停止，还没开始 
        Patrol_Wait_Self,		//有我自己到达目的地,需要等待
        Patrol_Wait_Team,		//有队友到达目的地,需要等待
        Patrol_Go_Next,			//前进到下个过度点
        Patrol_Go_Back,			//后退到上个过度点
    }

    /// <summary>
    /// ServerCtrlStep_MAX is 6, one past the last step. Keep it last so it always counts the real
    /// steps, None included.
    /// </summary>
    public enum ServerCtrlStep
    {
        ServerCtrlStep_None = 0,        // 无
        ServerCtrlStep_Move,            // 服务器控制移动的起始点
        ServerCtrlStep_Last,            // 服务器控制移动时的后面 2~5 格
        ServerCtrlStep_Last1,           // 服务器控制移动时的后面 2~5 格
        ServerCtrlStep_Last2,           // 服务器控制移动时的后面 2~5 格
        ServerCtrlStep_Last3,           // 服务器控制移动时的后面 2~5 格
        ServerCtrlStep_MAX,             // 枚举上限
    }
}
