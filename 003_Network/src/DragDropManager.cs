/*
 * Routes NGUI camera pointer events to the DragDropBase component on the touched object and keeps
 * the shared state of a drag. DragDropEventHandler installs itself as the global UICamera
 * callbacks on Awake. It ignores inactive objects and allows one drag at a time through the static
 * CurDrag. DragDropManager is a singleton that holds the current DragDropData and raises global
 * events when it is replaced or cleared. It also shows or hides the item cursor panel from a count
 * of open drag-drop panels.
 */
using UnityEngine;
using GameLogic;

class DragDropEventHandler : MonoBehaviour
{
    public static DragDropEventHandler Me;
    public static GameObject CurDrag;

    void Awake()
    {
        // These callbacks are assigned rather than added, so they replace any handler already set
        // on UICamera.
        Me = this;
        UICamera.onClick = CameraOnClick;
        UICamera.onDoubleClick = CameraOnDoubleClick;
        UICamera.onPress = CameraOnPress;
        UICamera.onDragStart = CameraOnDragStart;
        UICamera.onDrag = CameraOnDrag;
        UICamera.onDrop = CameraOnDrop;
        UICamera.onDragEnd = CameraOnDragEnd; 
    }

    void OnDestroy()
    {
        UICamera.onClick = null;
        UICamera.onDoubleClick = null;
        UICamera.onPress = null;
        UICamera.onDragStart = null;
        UICamera.onDrag = null;
        UICamera.onDrop = null;
        Me = null;
    }

	public UICamera.ClickNotification CurrentTouchClickNotification
	{
		get
		{
			return UICamera.currentTouch.clickNotification;
		}
        set 
        {
            UICamera.currentTouch.clickNotification = value;
        }
	}

	void CameraOnClick (GameObject go)
	{
		if (!NGUITools.GetActive(go))
		{
			return;
		}

		DragDropBase itm = go.GetComponent<DragDropBase>();
		if (itm)
		{
			itm.OnItemClick();
		}
	}

	void CameraOnDoubleClick (GameObject go)
	{
		if (!NGUITools.GetActive(go))
		{
			return;
		}

		DragDropBase itm = go.GetComponent<DragDropBase>();
		if (itm)
		{
			itm.OnItemDoubleClick();
		}
	}

    void CameraOnPress(GameObject go, bool state)
    { 
        if (!NGUITools.GetActive(go))
        {
            return;
        }

        DragDropBase itm = go.GetComponent<DragDropBase>();
        if (itm)
        {
            itm.OnItemPress(state);
        }
    }

    void CameraOnDragEnd(GameObject go)
    {
        // Cleared before the active check, so a drag that ends on an inactive object still frees
        // the slot for the next drag.
        CurDrag = null;
        if (!NGUITools.GetActive(go))
        {
            return;
        }

        DragDropBase itm = go.GetComponent<DragDropBase>();

        if (itm)
        {
            itm.CameraOnDragEnd();
        }
    }

    void CameraOnDragStart(GameObject go)
    {
        if (!NGUITools.GetActive(go))
        {
            return;
        }

        // While a drag is in progress, a second start is ignored until CameraOnDragEnd clears
        // CurDrag.
        if (null != CurDrag)
        {
            return;
        }

        CurDrag = go;

        DragDropBase itm = go.GetComponent<DragDropBase>();
        if (itm)
        {
            itm.OnItemDragStart();
        }
    }

    void CameraOnDrag(GameObject go, Vector2 delta)
    {
        if (!NGUITools.GetActive(go))
        {
            return;
        }

        DragDropBase itm = go.GetComponent<DragDropBase>();
        if (itm)
        {
            itm.OnItemDrag(delta);
        }
    }

    void CameraOnDrop(GameObject go, GameObject obj)
    {
        if (!NGUITools.GetActive(go))
        {
            return;
        }

        DragDropBase itm = go.GetComponent<DragDropBase>();

        if (itm)
        {
            // Both go and obj need DragDropBase for the drop to be delivered; otherwise the
            // current drag data and cursor are cleared.
            if (null == obj.GetComponent<DragDropBase>())
                TSingleton<DragDropManager>.Me.ResetDragStatus();
            else
                itm.OnItemDrop(obj);
        }
        else
        {
            TSingleton<DragDropManager>.Me.ResetDragStatus();
        }
    }
}

class DragDropManager : TSingleton<DragDropManager>
{
    int dragDropPanelCount = 0;

    public int DragDropPanelCount
    {
        get { return dragDropPanelCount; }
        set
        {
            dragDropPanelCount = value;
            // The cursor panel is visible while the count is above zero: 1 shows it, and 0 or a
            // negative value hides it. The panel is toggled only when its current state differs.
            bool visible = dragDropPanelCount <= 0 ? false : true;
            if (ItemCursorPanel.Me != null && ItemCursorPanel.Me.visible != visible)
            {
                if (visible)
                {
                    ItemCursorPanel.Me.ShowPanel();
                }
                else
                {
                    ItemCursorPanel.Me.ClosePanel();
                }
            }
        }
    }

    DragDropData currentDragDropData = null;

    public DragDropData CurrentDragDropData
    {
        get
        {
            return currentDragDropData;
        }

        set
        {
            // Listeners get OnClrDragDropData with the old value before OnSetDragDropData with the
            // new one. Assigning null raises only the clear event, and reassigning the same object
            // raises both.
            DragDropData last = currentDragDropData;
            currentDragDropData = value;
            if (last != null)
            {
                UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnClrDragDropData, last);
            }

            if (currentDragDropData != null)
            {
                UtilGlobalEvent._TriggerEvent((int)GlobalEvent.OnSetDragDropData, currentDragDropData);
            }
        }
    }

    public void ResetDragStatus() 
    {
        CurrentDragDropData = null;
        DragDropUI.Me.ClearCursor();
    }

    public void UpdateDragDropUI(GameObject template)
    {
        DragDropUI.Me.SetCursor(template);
    }

    public void DragDropReject(DragDropData data)
    {

    }

    /// <summary>
    /// Checks the object's components in order and returns true at the first one that is T or
    /// derives from it. A null object gives false.
    /// </summary>
    public bool IsGameObjectContentComponent<T>(GameObject obj) where T : Component
    {
        if (null == obj)
        {
            return false;
        }
        Component[] comps = obj.GetComponents<Component>();
        foreach (var i in comps)
        {
            if (i is T)
            {
                return true;
            }
        }
        return false;
    }
}
