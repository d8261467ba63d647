// Stand-in for the Unity engine: GUILayoutOption, a layout option of the immediate-mode GUI.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string m_Type;
		internal readonly object m_Value;

		internal GUILayoutOption(string type, object value)
		{
			m_Type = type;
			m_Value = value;
		}
	}
}
