/*
 * Shows one broadcast line with a tween and closes itself after StayTime seconds. If the panel has
 * not loaded when AddBroadcastText is called, the text is kept in m_TempText and shown from
 * OnPanelAttach; only the latest such text is kept. Each new text removes the pending close timer
 * before adding a new one, so the newest line gets the full three seconds.
 */
using UnityEngine;

public class BroadcastPanel : PanelBase
{
    #region variables

    public static BroadcastPanel Me;

    public const float StayTime = 3f;

    public UILabel m_ContentLabel;

    public UIPlayTween m_PlayTween;

    private string m_TempText = "";

    #endregion

    public BroadcastPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();

        m_ContentLabel = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "Content");
        m_PlayTween = this.gameObject.GetComponent<UIPlayTween>();

        if(!string.IsNullOrEmpty(m_TempText))
        {
            AddBroadcastText(m_TempText);
            m_TempText = "";
        }
    }

    #region menthods

    /// <summary>
    /// 添加广播
    /// </summary>
    /// <param name="text"></param>
    public void AddBroadcastText(string text)
    {
        //判断是否为空
        if(string.IsNullOrEmpty(text))
        {
            return;
        }

        //显示
        ShowPanel();

        if (null == this.gameObject)
        {
            m_TempText = text;
            return;
        }

        //播放
        m_ContentLabel.text = text;
        m_PlayTween.Play(true);

        //定时
        UtilGlobalTimer._RemoveTimer(OnTimeEnd);
        UtilGlobalTimer._AddOnceTimer(StayTime, OnTimeEnd, false);
    }

    private void OnTimeEnd()
    {
        UtilGlobalTimer._RemoveTimer(OnTimeEnd);
        ClosePanel();
    }

    #endregion
}
