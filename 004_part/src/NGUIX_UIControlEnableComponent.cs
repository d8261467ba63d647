/*
 * Gates a UI control by level and guide conditions. On Awake the static
 * SetUIControlEnableInfoHandler receives the component; if it returns true, the component joins
 * the static _LIST and is reset to locked. The static Reset, CheckEnable and CheckVisible apply to
 * every listed component, and OnDestroy removes it from the list. Controls with m_Hide are
 * switched by activating the GameObject, others by their BoxCollider.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIX_UIControlEnableComponent : MonoBehaviour {
    public delegate bool SetUIControlEnableInfo(NGUIX_UIControlEnableComponent ctrl);
    public static SetUIControlEnableInfo SetUIControlEnableInfoHandler;

    protected static BetterList<NGUIX_UIControlEnableComponent> _LIST = new BetterList<NGUIX_UIControlEnableComponent>();

    public int m_Id;
    [System.NonSerialized, HideInInspector] public int m_LevelCondition;
    [System.NonSerialized, HideInInspector] public int m_GuideCondition;
    [System.NonSerialized, HideInInspector] public bool m_Hide;

    protected BoxCollider m_collider = null;
    
    // Use this for initialization
    public virtual void Awake () 
    {
        m_collider = GetComponent<BoxCollider>();
        // Any exception from the handler or the reset is caught, and Awake just returns.
        try
        {
            if (null != SetUIControlEnableInfoHandler && SetUIControlEnableInfoHandler(this))
            {
                _LIST.Add(this);
                _Reset();
            }
                
        }
         catch (System.Exception)
        {
            return;
        }
    }

    public virtual void OnDestroy()
    {
        _LIST.Remove(this);
    }

    public static void Reset()
	{
        for (int i = 0; i < _LIST.size; ++i)
        {
            _LIST[i]._Reset();
        }
    }

    public static void CheckEnable(int level, List<int> guide)
    {
        for (int i = 0; i < _LIST.size; ++i)
        {
            _LIST[i]._CheckEnable(level, guide);
        }
    }

    public static void CheckVisible(int level, List<int> guide)
    {
        for (int i = 0; i < _LIST.size; ++i)
        {
            _LIST[i]._CheckVisible(level, guide);
        }
    }

    /// <summary>
    /// Locks the control: m_Hide controls are deactivated, others have their collider disabled.
    /// </summary>
    public void _Reset()
    {
        if (m_Hide)
        {
            gameObject.SetActive(false);
            return;
        }
        if(m_collider)
        {
            m_collider.enabled = false;
        }
    }

    /// <summary>
    /// Enables the collider when level reaches m_LevelCondition and the guide condition is 0 or
    /// listed in guide. If only the guide check fails, the collider keeps its state; below the
    /// level it is disabled.
    /// </summary>
    public void _CheckEnable(int level, List<int> guide)
    {
        if (m_Hide || null == m_collider)
            return;

        if (level >= m_LevelCondition)	//等级达到要求
        {
            if (m_GuideCondition == 0 || guide.Contains(m_GuideCondition)) // 不需要指引 || 指引允许
            {
                m_collider.enabled = true;
            }
        }
		else
		{
			m_collider.enabled = false;
		}
    }

    /// <summary>
    /// Applies the same test as _CheckEnable to m_Hide controls, activating the GameObject on
    /// success and deactivating it below the level.
    /// </summary>
    public void _CheckVisible(int level, List<int> guide)
    {
        if (!m_Hide)
            return;

        if (level >= m_LevelCondition)	//等级达到要求
        {
            if (m_GuideCondition == 0 || guide.Contains(m_GuideCondition)) // 不需要指引 || 指引允许
            {
                gameObject.SetActive(true);
                if (m_collider)
                {
                    m_collider.enabled = true;
                }
                
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

}
