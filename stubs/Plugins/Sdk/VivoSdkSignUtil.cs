// Stand-in for the Vivo SDK's signing helper: the MD5 signature of the sorted non-empty parameters and the key.
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class VivoSdkSignUtil
{
	public static string getVivoSign(Dictionary<string, string> para, string key)
	{
		string text = string.Join("&", para.Where(kv => !string.IsNullOrEmpty(kv.Value))
			.OrderBy(kv => kv.Key, System.StringComparer.Ordinal)
			.Select(kv => kv.Key + "=" + kv.Value).ToArray());
		return Md5(text + "&" + Md5(key));
	}

	private static string Md5(string s)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash) sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}
}
