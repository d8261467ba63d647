// Stand-in for the DataEye analytics SDK: task events are recorded (SdkCalls). The task type is the game's
// DCTaskType, taken here as any enum since that enum is declared in the game's own sources.
using System;

namespace DataCyber
{
	public static class DCTask
	{
		public static void begin(string taskId, Enum taskType) { SdkCalls.Record("DCTask", "begin", taskId, taskType); }
		public static void complete(string taskId) { SdkCalls.Record("DCTask", "complete", taskId); }
		public static void fail(string taskId, string reason) { SdkCalls.Record("DCTask", "fail", taskId, reason); }
	}
}
