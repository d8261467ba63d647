/// <summary>
/// 物品光标
/// </summary>
class ItemCursorPanel : PanelBase
{
    public static ItemCursorPanel Me;
    #region 初始化
    public ItemCursorPanel()
    {
        Me = this;
        // Registered in the constructor, so entering a Rest map shows the panel even before it is
        // attached.
        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
    }
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        gameObject.AddComponent<DragDropEventHandler>();
        CoreUtility.findGameObject(gameObject, "DragDropUI").AddComponent<DragDropUI>();
    }
   
    private void OnRunHandlerEnter(object arg)
    {
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            ShowPanel();
        }
    }
    /// <summary>
    /// 显示界面
    /// </summary>
    public override void ShowPanel()
    {
        base.ShowPanel();
        // Any cursor still held by DragDropUI is cleared on show, and this is skipped when no
        // DragDropUI instance exists.
        if (DragDropUI.Me)
        {
            DragDropUI.Me.ClearCursor();
        }
    }
    #endregion
}
