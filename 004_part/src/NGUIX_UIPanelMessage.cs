using UnityEngine;
using System.Reflection;

/// <summary>
/// On click, calls FunctionName on the panel named LogicPanelName with the clicked object. Panels
/// are found by name through GetPanelByNameHandler, which the game installs.
/// </summary>
public class NGUIX_UIPanelMessage : MonoBehaviour
{
	public delegate object GetPanelByName(string name);
	public static GetPanelByName GetPanelByNameHandler;

	public string LogicPanelName = "";
	public string FunctionName = "";

	void OnClick()
	{
		Send1(LogicPanelName, FunctionName, gameObject);
	}

	/// <summary>
	/// The method is looked up by name in the panel's class and its bases, whatever its access; a
	/// method without parameters is called without arg. An unknown panel or method does nothing.
	/// </summary>
	public static void Send1(string panel_name, string function_name, object arg)
	{
		if (null == GetPanelByNameHandler || string.IsNullOrEmpty(function_name))
		{
			return;
		}

		object panel = GetPanelByNameHandler(panel_name);
		if (null == panel)
		{
			return;
		}

		MethodInfo method = ReflectionUtil.GetMethod(panel.GetType(), function_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, true);
		if (null == method)
		{
			Debug.Log("NGUIX_UIPanelMessage : no function " + function_name + " in panel " + panel_name);
			return;
		}
		method.Invoke(panel, 0 == method.GetParameters().Length ? null : new object[] { arg });
	}
}
