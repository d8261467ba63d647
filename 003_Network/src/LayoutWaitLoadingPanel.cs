/*
 * Counts pending waits and shows the loading panel while the count is positive; a decrement closes
 * it at zero and clamps the count there, so extra decrements do nothing. For example, add, add,
 * dec keeps the panel open, and the next dec closes it.
 */
using UnityEngine;

public class LayoutWaitLoadingPanel : PanelBase 
{ 
    public static LayoutWaitLoadingPanel Me;
    private int m_WaitCount;

    public LayoutWaitLoadingPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
    }

    private void _addWaitCount()
    {
        ++m_WaitCount;
        if(m_WaitCount > 0)
        {
            ShowPanel();
        }
    }

    private void _decWaitCount()
    {
        --m_WaitCount;
        if(m_WaitCount <= 0)
        {
            ClosePanel();
            m_WaitCount = 0;
        }
    }

    /// <summary>
    /// Calls do nothing when no instance exists, and nothing is counted for later.
    /// </summary>
    public static void AddWaitCount()
    {
        if(Me)
        {
            Me._addWaitCount();
        }
    }

    public static void DecWaitCount()
    {
        if(Me)
        {
            Me._decWaitCount();
        }
    }
}
