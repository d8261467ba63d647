/*
 * Notice dialog with a title, content and either one OK button or OK plus Cancel. ShowNoticeDialog
 * stores the callbacks, and also the texts when the panel object is not loaded yet. WantShowPanel
 * later replays that call and clears the stored texts. The Confirm and Cancel clicks close the
 * panel, then run the stored callback.
 */
using UnityEngine;

/// <summary>
/// 系统面板 NoticeDialog
/// </summary>
class NoticeDialogPanel : PanelBase
{
    #region 成员变量
    public static NoticeDialogPanel Me;

    private GameObject m_ConfirmButtonObj;
    private GameObject m_CancelButtonObj;
    private GameObject m_OnlyConfirmButtonObj;

    private string m_Title;
    private string m_Content;
    private NoticeDelegate m_OnOk;
    private NoticeDelegate m_OnCancel;
    #endregion
    #region 函数
    public NoticeDialogPanel()
    {
        Me = this;
    }
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = false;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        m_ConfirmButtonObj = CoreUtility.findGameObject(gameObject, "ConfirmButton");
        m_CancelButtonObj = CoreUtility.findGameObject(gameObject, "CancelButton");
        m_OnlyConfirmButtonObj = CoreUtility.findGameObject(gameObject, "OnlyConfirmButton");
    }
    protected override void WantShowPanel()
    {
        ShowNoticeDialog(m_Title, m_Content, m_OnOk, m_OnCancel);
        m_Title = "";
        m_Content = "";
    }
    public void ShowNoticeDialog(string title, string content, NoticeDelegate onOk, NoticeDelegate onCancel)
    {
        // Empty content is ignored: nothing is shown and the stored callbacks stay as they were.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        ShowPanel();

        m_OnOk = onOk;
        m_OnCancel = onCancel;

        if (null == gameObject)
        {
            m_Title = title;
            m_Content = content;
            return;
        }

        CoreUtility.findGameObject(gameObject, "Title").GetComponent<UILabel>().text = string.IsNullOrEmpty(title) ? "" : title;
        // Content gets a color tag prefix and each [n] becomes a line break. A null title shows as
        // empty.
        CoreUtility.findGameObject(gameObject, "Content").GetComponent<UILabel>().text = "[4C4C4C]" + content.Replace("[n]", "\n");

        // A null onCancel selects the single OnlyConfirm button, and any non-null cancel callback
        // gives two buttons.
        if (null == onCancel)
        {
            m_OnlyConfirmButtonObj.SetActive(true);
            m_ConfirmButtonObj.SetActive(false);
            m_CancelButtonObj.SetActive(false);
        }
        else
        {
            m_OnlyConfirmButtonObj.SetActive(false);
            m_ConfirmButtonObj.SetActive(true);
            m_CancelButtonObj.SetActive(true);
        }
    }
    #region 响应事件函数
    private void OnConfirmClick()
    {
        // Read before ClosePanel, so the callback that runs is the one this dialog was shown with,
        // and it runs only after the panel has closed.
        NoticeDelegate onOk = m_OnOk;
        ClosePanel();
        if (null != onOk)
        {
            onOk();
        }
    }
    private void OnCancelClick()
    {
        NoticeDelegate onCancel = m_OnCancel;
        ClosePanel();
        if (null != onCancel)
        {
            onCancel();
        }
    }
    public static void OnClickDoNull() 
    { 
    
    }
    #endregion
    #endregion
}
