/// <summary>
/// Task kinds 0 to 3, with TaskType_None as the zero default.
/// </summary>
public enum TaskType
{
	TaskType_None,
	TaskType_Legend,
	TaskType_Daily,
	TaskType_Award,
}
