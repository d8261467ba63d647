/*
 * Base class for sub-panels: Awake registers the instance with PanelManager under its runtime type
 * name and OnDestroy removes it by the same name, while the Parent setter adds it to a PanelBase
 * and ignores null.
 */
using UnityEngine;

/// <summary>
/// 子界面基类
/// </summary>
public class SubPanelBase : MonoBehaviour
{
    public PanelBase Parent
    {
        set
        {
            if (value == null)
            {
                return;
            }
            value.AddSubPanel(this);
        }
    }

    /// <summary>
    /// Uses activeInHierarchy, so it is false when any parent object is inactive, even if this
    /// object itself is active.
    /// </summary>
    public bool visible
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// Overrides must call base.Awake for the PanelManager registration to happen.
    /// </summary>
    public virtual void Awake()
    {
        if (PanelManager.Me)
        {
            PanelManager.Me.AddSubPanel(GetType().Name, this);
        }
    }

    public virtual void OnDestroy()
    {
        if (PanelManager.Me)
        {
            PanelManager.Me.RemoveSubPanel(GetType().Name);
        }
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void OnPanelEnable()
    {
    }

    public virtual void OnPanelDisable()
    {
    }
}
