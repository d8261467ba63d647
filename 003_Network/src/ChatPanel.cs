using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat window: the messages ChatManager keeps, one line each in MessageList/Table (copied
/// from its inactive child Grid), a channel choice and the input line with its send button.
/// Links in a line ("ChatPlayer:name", "ChatItem:timestamp;index") open a whisper or the item's
/// tips.
/// </summary>
public class ChatPanel : PanelBase
{
    /// <summary>
    /// An item put into a chat message: the item, its place in the message and when it was read.
    /// </summary>
    public class SendItem
    {
        public long timestamp;
        public int itemIndex;
        public ClientItemData clientData;
    }

    public static ChatPanel Me = null;

    private UIInput m_Input;
    private UITable m_Table;
    private GameObject m_GridTemplate;
    private GameObject m_SendButton;
    private Dictionary<long, GameObject> m_Grids = new Dictionary<long, GameObject>();

    public ChatPanel()
    {
        Me = this;
        TSingleton<ChatManager>.Me.Init();
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        m_Input = CoreUtility.findGameObjectComponent<UIInput>(gameObject, "Input");
        m_Table = CoreUtility.findGameObjectComponent<UITable>(gameObject, "MessageList");
        m_GridTemplate = CoreUtility.findGameObject(gameObject, "Grid");
        m_SendButton = CoreUtility.findGameObject(gameObject, "SendButton");

        // Messages that came before the layout was loaded are shown now.
        foreach (ChatManager.CCMessageInfo info in TSingleton<ChatManager>.Me.GetLastMessage(ChatManager.MAX_MESSAGE_STOREAGE))
        {
            AppendChatMessage(info, info.isSendByMySelf);
        }
        ResetMessageListTable();
    }

    /// <summary>
    /// Adds one line; false when the layout is not loaded yet.
    /// </summary>
    public bool AppendChatMessage(ChatManager.CCMessageInfo info, bool isSendMySelf)
    {
        if (null == gameObject || null == m_GridTemplate || m_Grids.ContainsKey(info.uniId))
            return false;

        GameObject grid = NGUITools.AddChild(m_Table.gameObject, m_GridTemplate);
        grid.name = info.uniId.ToString();
        grid.SetActive(true);
        UILabel label = CoreUtility.findGameObjectComponent<UILabel>(grid, "Content");
        label.text = info.nguiString;
        HyperlinkHandler link = CoreUtility.AttachUniqueComponent<HyperlinkHandler>(label.gameObject);
        link.HyperLinkClicked += OnHyperLinkClicked;
        m_Grids[info.uniId] = grid;
        return true;
    }

    public void RemoveFirstGrid(long uniId)
    {
        GameObject grid = null;
        if (m_Grids.TryGetValue(uniId, out grid))
        {
            m_Grids.Remove(uniId);
            UnityEngine.Object.Destroy(grid);
        }
    }

    public void ResetMessageListTable()
    {
        if (null != m_Table)
            m_Table.Reposition();
    }

    public void ClearChatPanel()
    {
        foreach (GameObject grid in m_Grids.Values)
            UnityEngine.Object.Destroy(grid);
        m_Grids.Clear();
    }

    public void EnableInputStatus(bool enable)
    {
        if (null == gameObject)
            return;
        m_Input.enabled = enable;
        m_SendButton.SetActive(enable);
    }

    public void ResetInputStatus()
    {
        if (null != m_Input)
            m_Input.value = string.Empty;
    }

    /// <summary>
    /// Sends what the input holds on the chosen channel.
    /// </summary>
    public void OnSendBtnClick(GameObject obj)
    {
        TSingleton<ChatManager>.Me.ChatMessageAccept(m_Input.value);
    }

    public void OnWorldChannelClick(GameObject obj)
    {
        TSingleton<ChatManager>.Me.SetCurChatChannel(CHAT_CHANNEL.CC_WORLD);
    }

    public void OnGuildChannelClick(GameObject obj)
    {
        TSingleton<ChatManager>.Me.SetCurChatChannel(CHAT_CHANNEL.CC_GUILD);
    }

    public void OnCloseBtnClick(GameObject obj)
    {
        ClosePanel();
    }

    /// <summary>
    /// Opens the window on the whisper channel to the named player.
    /// </summary>
    public void TalkWhisper(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;
        TSingleton<ChatManager>.Me.SetCurChatChannel(CHAT_CHANNEL.CC_WHISPER);
        TSingleton<ChatManager>.Me.WhisperName = name;
        ShowPanel();
    }

    void OnHyperLinkClicked(string type, string[] param)
    {
        if (null == param || 0 == param.Length)
            return;
        switch (type)
        {
            case "ChatPlayer":
                TalkWhisper(param[0]);
                break;
            case "ChatItem":
                long timestamp;
                int index;
                if (param.Length < 2 || !long.TryParse(param[0], out timestamp) || !int.TryParse(param[1], out index))
                    return;
                ClientItemData item = TSingleton<ChatManager>.Me.IdToClientItemData(timestamp, index);
                if (null != item && null != ToolTipPanel.Me)
                    ToolTipPanel.Me.ShowItemTipsPanel(item, NeedTipsSourceType.NeedTipsSourceType_WatchPlayer, ItemToolTipsLayout.Middle);
                break;
        }
    }
}
