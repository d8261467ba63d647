/*
 * Shows a help text record, looked up by id in RCD, in a scrolling panel. If the panel's game
 * object does not exist yet, ShowAssistTextById stores the id and WantShowPanel applies it later.
 */
using UnityEngine;

public class AssistTextPanel : PanelBase
{
    public static AssistTextPanel Me = null;


    GameObject m_ClipPanelObj = null;
    uint m_WillShowTextId = 0;

    UILabel m_ContentText = null;

    public AssistTextPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        m_ClipPanelObj = CoreUtility.findGameObject(gameObject, "ClipPanel");

        m_ContentText = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "Content");
    }

    protected override void WantShowPanel()
    {
        if (0 != m_WillShowTextId)
        {
            ShowAssistTextById(m_WillShowTextId);
            m_WillShowTextId = 0;
        }
    }

    /// <summary>
    /// The id comes from the IntValue of the NGUIX_UIUserData on the given object; objects without
    /// that component are ignored.
    /// </summary>
    public void ShowAssistText(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        NGUIX_UIUserData userdata = obj.GetComponent<NGUIX_UIUserData>();
        if (null == userdata)
        {
            return;
        }

        ShowAssistTextById((uint)userdata.IntValue);
    }

    public void ShowAssistTextById(uint id)
    {
        // An unknown id returns before the panel opens.
        AssistText assist = RCD.AssistText(id);
        if (null == assist)
        {
            return;
        }

        // After ShowPanel, a null gameObject means the text waits in m_WillShowTextId instead of
        // being applied now.
        ShowPanel();

        if (null == gameObject)
        {
            m_WillShowTextId = id;
            return;
        }
        ResetPanelData(assist);
    }

    void ResetPanelData(AssistText assist)
    {
        UIControlUtil.SetLabelText(gameObject, "Title",assist.Title);
        // A FontSize of 0 in the record means the default size of 20.
        m_ContentText.fontSize = (int)(0 == assist.FontSize ? 20 : assist.FontSize);
        m_ContentText.text = assist.Content;

        // The scroll view is repositioned after the title, size and text have been replaced.
        UIControlUtil.RepositionUIScrollView(m_ClipPanelObj);
    }
}
