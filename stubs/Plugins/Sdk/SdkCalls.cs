// Stand-in for the platform SDKs and DataEye: every call the game makes on an SDK stand-in is written to the
// console and kept here in order, e.g. "QiHooSdk.doSdkLogin()", so a test can read what was asked of the SDK.
using System.Collections.Generic;
using UnityEngine;

public static class SdkCalls
{
	public static readonly List<string> Log = new List<string>();

	public static void Record(string sdk, string method, params object[] args)
	{
		string call = sdk + "." + method + "(" + string.Join(", ", args) + ")";
		Log.Add(call);
		Debug.Log("[sdk] " + call);
	}
}
