// Stand-in for the DataEye analytics SDK: the task kinds the game reports; numbered as the game's DCTaskType,
// to which DCAgentWrapper.taskBegin casts them (Other is DC_Other, Treasure is DC_Activity).
public static class DC
{
	public enum ETaskType
	{
		Treasure = 5,
		Other = 6,
	}
}
