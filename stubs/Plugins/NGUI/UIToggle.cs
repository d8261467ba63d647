// Stand-in for the NGUI library: UIToggle, an on/off control. A click (OnClick from UICamera.Notify) flips it
// when enabled. Switching one toggle of a group (group != 0) on switches the others of that group off, and
// the last one on of a group cannot be switched off unless optionCanBeNone. Every change of value runs
// onChange with UIToggle.current set to the toggle, and shows or hides activeSprite.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static List<UIToggle> list = new List<UIToggle>();

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool mIsActive;
	[System.NonSerialized] bool mInitialised;

	public bool value
	{
		get
		{
			Init();
			return mIsActive;
		}
		set
		{
			Init();
			if (!value && group != 0 && !optionCanBeNone && mIsActive && !OtherActiveInGroup()) return;
			Set(value);
		}
	}

	void Init()
	{
		if (mInitialised) return;
		mInitialised = true;
		mIsActive = startsActive;
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	void Awake() { Init(); }
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	bool OtherActiveInGroup()
	{
		foreach (UIToggle t in list)
			if (t != this && t.group == group && t.mIsActive) return true;
		return false;
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		startsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}
}
