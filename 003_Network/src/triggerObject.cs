/*
 * Pairs a list of conditions with a list of actions. detect is true when any condition is met,
 * done runs every action in order, and removeAll calls remove on each entry before clearing both
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerObject
{
	public bool Enable
	{
		set { m_Enable = value; }
		get { return m_Enable; }
	}

	public bool m_Enable = true;

	public List<TriggerCondition> m_ConditionList = new List<TriggerCondition>();
	public List<TriggerAction> m_ActionList = new List<TriggerAction>();

	public virtual bool detect()
	{
		// A disabled object, or one with no conditions, reports true here, while done skips
		// disabled objects.
		if (!m_Enable || m_ConditionList.Count <= 0)
		{
			return true;
		}

		foreach (TriggerCondition con in m_ConditionList)
		{
			if (con.detect())
			{
				return true;
			}
		}

		return false;
	}

	public virtual void done()
	{
		if (!m_Enable || m_ActionList.Count <= 0)
		{
			return;
		}

		foreach (TriggerAction act in m_ActionList)
		{
			act.done();
		}
	}

	public void removeAll()
	{
		foreach (TriggerAction act in m_ActionList)
		{
			act.remove();
		}
		m_ActionList.Clear();

		foreach (TriggerCondition cond in m_ConditionList)
		{
			cond.remove();
		}
		m_ConditionList.Clear();
	}
}
