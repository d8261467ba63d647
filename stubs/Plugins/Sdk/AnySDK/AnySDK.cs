// Stand-in for the AnySDK toolkit: the channel the game runs under.
namespace anysdk
{
	public class AnySDK
	{
		private static AnySDK s_Instance;

		/// <summary>The channel id getChannelId answers; empty until a test sets it.</summary>
		public string ChannelId = "";

		public static AnySDK getInstance()
		{
			return s_Instance ?? (s_Instance = new AnySDK());
		}

		public string getChannelId()
		{
			return ChannelId;
		}
	}
}
