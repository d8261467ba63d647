// Stand-in for the NGUI library: UILocalize, sets the UILabel on its object to Localization.Get(key) when it
// starts, each time it is enabled after that, and on Localize(). An empty key takes the label's text.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	[System.NonSerialized] bool mStarted = false;

	void OnEnable() { if (mStarted) Localize(); }

	void Start()
	{
		mStarted = true;
		Localize();
	}

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
