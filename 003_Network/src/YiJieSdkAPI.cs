/*
 * Declares static P/Invoke bindings to one native library, and every call passes an IntPtr context
 * first. Strings, ints and the bool return use default DllImport marshalling, since no CharSet or
 * calling convention is set. A missing library or export is resolved lazily, so it surfaces as
 * DllNotFoundException or EntryPointNotFoundException on the first call of that method, not when
 * the class loads.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Each method binds to the native export of the same name in zenteLinUnityHelper. The runtime adds
/// the platform prefix and extension when it locates the library, so renaming a method breaks its
/// binding.
/// </summary>
public static class YiJieSdkAPI
{
	[DllImport("zenteLinUnityHelper")]
	public static extern void exit(IntPtr context, string gameObject, string listener);

	[DllImport("zenteLinUnityHelper")]
	public static extern void onCreate_listener(IntPtr context, string gameObject, string listener);

	[DllImport("zenteLinUnityHelper")]
	public static extern void login(IntPtr context, string customParams);

	[DllImport("zenteLinUnityHelper")]
	public static extern void logout(IntPtr context, string customParams);

	/// <summary>
	/// Unlike pay, the item name comes before unitPrice here. The native side reads arguments only
	/// by position, so the order must match its export.
	/// </summary>
	[DllImport("zenteLinUnityHelper")]
	public static extern void charge(IntPtr context, string gameObject, string itemName, int unitPrice, int count, string callBackInfo, string callBackUrl, string payResultListener);

	[DllImport("zenteLinUnityHelper")]
	public static extern void pay(IntPtr context, string gameObject, int unitPrice, string unitName, int count, string callBackInfo, string callBackUrl, string payResultListener);

	/// <summary>
	/// Compared with pay, this adds itemCode and remain strings between unitName and count.
	/// </summary>
	[DllImport("zenteLinUnityHelper")]
	public static extern void payExtend(IntPtr context, string gameObject, int unitPrice, string unitName, string itemCode, string remain, int count, string callBackInfo, string callBackUrl, string payResultListener);

	[DllImport("zenteLinUnityHelper")]
	public static extern void setRoleData(IntPtr context, string roleId, string roleName, string roleLevel, string zoneId, string zoneName);

	[DllImport("zenteLinUnityHelper")]
	public static extern void setData(IntPtr context, string key, string value);

	[DllImport("zenteLinUnityHelper")]
	public static extern void setLoginListener(IntPtr context, string gameObject, string listener);

	[DllImport("zenteLinUnityHelper")]
	public static extern void extend(IntPtr context, string data, string gameObject, string listener);

	/// <summary>
	/// By default the bool return marshals as a four-byte value, where any nonzero result means
	/// true.
	/// </summary>
	[DllImport("zenteLinUnityHelper")]
	public static extern bool isMusicEnabled(IntPtr context);
}
