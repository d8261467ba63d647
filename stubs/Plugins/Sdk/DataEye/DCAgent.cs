// Stand-in for the DataEye analytics SDK: calls are recorded (SdkCalls); nothing is sent anywhere.
namespace DataCyber
{
	public class DCAgent
	{
		private static DCAgent s_Instance;

		public static DCAgent getInstance()
		{
			return s_Instance ?? (s_Instance = new DCAgent());
		}

		public void initWithAppIdAndChannelId(string appId, string channelId)
		{
			SdkCalls.Record("DCAgent", "initWithAppIdAndChannelId", appId, channelId);
		}
	}
}
