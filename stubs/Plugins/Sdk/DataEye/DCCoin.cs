// Stand-in for the DataEye analytics SDK: coin events are recorded (SdkCalls).
namespace DataCyber
{
	public static class DCCoin
	{
		public static void setCoinNum(long total, string coinType) { SdkCalls.Record("DCCoin", "setCoinNum", total, coinType); }
	}
}
