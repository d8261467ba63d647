/*
 * Runs the onEnable delegate list each time the object is enabled and onDisable each time it is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUIX/UIEnableEventTrigger")]
public class NGUIX_UIEnableEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onEnable = new List<EventDelegate>();
    public virtual void OnEnable()
    {
        EventDelegate.Execute(onEnable);
    }

	public List<EventDelegate> onDisable = new List<EventDelegate>();
    public virtual void OnDisable()
    {
        EventDelegate.Execute(onDisable);
    }
}
