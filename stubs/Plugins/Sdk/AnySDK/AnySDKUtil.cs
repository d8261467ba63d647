// Stand-in for the AnySDK helpers: stringToDictionary reads a callback message, a JSON object such as
// {"code":"2","msg":"login: token"}, into its keys and text values.
using System.Collections.Generic;
using System.Text.Json;

namespace anysdk
{
	public static class AnySDKUtil
	{
		public static Dictionary<string, string> stringToDictionary(string message)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			using (JsonDocument doc = JsonDocument.Parse(message))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					dict[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
				}
			}
			return dict;
		}
	}
}
