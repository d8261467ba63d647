using UnityEngine;

/// <summary>
/// Base for drag-and-drop items; every handler is empty unless a subclass overrides it.
/// </summary>
public class DragDropBase : MonoBehaviour
{
    public DragDropData DragDropData = new DragDropData();

    /// <summary>
    /// Item按下状态代理
    /// </summary>
    public virtual void OnItemPress(bool isDown)
    {
        
    }

    /// <summary>
    /// Item单击事件
    /// </summary>
    public virtual void OnItemClick()
    {
        
    }

    /// <summary>
    /// Item双击事件
    /// </summary>
    public virtual void OnItemDoubleClick()
    {
        
    }

    /// <summary>
    /// 拖拽开始
    /// </summary>
    public virtual void OnItemDragStart()
    {
        
    }

    /// <summary>
    /// 拖拽中
    /// </summary>
    public virtual void OnItemDrag(Vector2 delta)
    {

    }

    /// <summary>
    /// 落下拖拽图标到目标，相对于目标UI
    /// </summary>
    public virtual void OnItemDrop(GameObject obj)
    {
        
    }

    /// <summary>
    /// 重置拖拽状态
    /// </summary>
    public virtual void ResetDragStatus()
    {
        // Clears the manager's current drag data, so subclasses must read CurrentDragDropData
        // before calling this.
        TSingleton<DragDropManager>.Me.ResetDragStatus();
        DragDropUI.Me.ClearCursor();
    }

    /// <summary>
    /// 像机触发拖拽结束
    /// </summary>
    public virtual void CameraOnDragEnd()
    {
    }
}
