/*
 * Records which toggle in ToggleGroup is on and fires onGroupValueChange only when one is, then
 * clears the record.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUIX/ToggleGroupValueChanged")]
public class NGUIX_ToggleGroupValueChanged : MonoBehaviour
{
	[HideInInspector]
	public List<EventDelegate> onGroupValueChange = new List<EventDelegate>();
    public UIToggle[] ToggleGroup;

    [HideInInspector]
    public UIToggle CurrentActiveToggle;

    public virtual void OnGroupValueChanged()
    {
        // If several toggles are on, the last one in array order is kept.
        foreach (var toggle in ToggleGroup)
        {
            if (toggle.value)
            {
                CurrentActiveToggle = toggle;
            }
        }

        if (null == CurrentActiveToggle)
        {
            return;
        }
        EventDelegate.Execute(onGroupValueChange);
        CurrentActiveToggle = null;
    }
}
