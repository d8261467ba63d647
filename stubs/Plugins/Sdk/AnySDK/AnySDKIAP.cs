// Stand-in for the AnySDK payment plug-in: payForProduct is recorded (SdkCalls); nothing is paid.
using System.Collections.Generic;
using System.Linq;

namespace anysdk
{
	public class AnySDKIAP
	{
		private static AnySDKIAP s_Instance;

		public static AnySDKIAP getInstance()
		{
			return s_Instance ?? (s_Instance = new AnySDKIAP());
		}

		public void payForProduct(Dictionary<string, string> info, string pluginId)
		{
			SdkCalls.Record("AnySDKIAP", "payForProduct",
				string.Join(";", info.Select(kv => kv.Key + "=" + kv.Value).ToArray()), pluginId);
		}
	}
}
