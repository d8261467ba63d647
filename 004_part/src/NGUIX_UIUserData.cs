using UnityEngine;

/// <summary>
/// Values a UI item carries for its click handlers (an id, a count, a name, a flag, a row object).
/// </summary>
public class NGUIX_UIUserData : MonoBehaviour
{
	public int IntValue;
	public long LongValue;
	public string StringValue = "";
	public bool BoolValue;
	[System.NonSerialized]
	public object ObjectValue;

	/// <summary>
	/// The object's user data, added when it has none.
	/// </summary>
	public static NGUIX_UIUserData AttachTo(GameObject go)
	{
		NGUIX_UIUserData data = go.GetComponent<NGUIX_UIUserData>();
		if (null == data)
		{
			data = go.AddComponent<NGUIX_UIUserData>();
		}
		return data;
	}
}
