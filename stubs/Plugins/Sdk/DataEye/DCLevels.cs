// Stand-in for the DataEye analytics SDK: level events are recorded (SdkCalls).
namespace DataCyber
{
	public static class DCLevels
	{
		public static void begin(string levelId) { SdkCalls.Record("DCLevels", "begin", levelId); }
		public static void complete(string levelId) { SdkCalls.Record("DCLevels", "complete", levelId); }
		public static void fail(string levelId, string reason) { SdkCalls.Record("DCLevels", "fail", levelId, reason); }
	}
}
