/*
 * Builds a list of GM commands from the RCD.m_GMCommand table and sends the chosen one either to
 * ClientGMProcessor locally or to the server as a GM chat command. A two-finger double tap opens
 * the panel. ShowPanel clears the input and, the first time, builds one button per visible
 * command, and the data-loaded event rebuilds the list when the table loads. Picking a button
 * copies its command text into the input. Sending parses that input: a leading '#' means
 * client-only, and anything else is split at the first space into command and argument.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ClientGMHelperPanel : PanelBase
{
    public static ClientGMHelperPanel Me;

    private UIInput m_GMInput;

    private List<GMCommand> m_Command;

    private GameObject m_GridParent;

    public ClientGMHelperPanel()
    {
        Me = this;

        // Rebuilds the command list whenever the static record data finishes loading.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnStatic_Record_DataLoaded, OnStatic_Record_DataLoaded);

        // A two-finger double tap opens the panel.
        if (null != EasyTouchEventListener.Me)
        {
            EasyTouchEventListener.Me.onDoubleTap2Fingers.Add(new EasyTouch.DoubleTap2FingersHandler(OnDoubleTap));
        }
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        m_GMInput = CoreUtility.findGameObjectComponentX<UIInput>(gameObject, "Background.InputBg");

        m_GridParent = CoreUtility.findGameObjectX(gameObject, "Background.GMListBg.GMListPanel.Parent");
    }

    public override void ShowPanel()
    {
        base.ShowPanel();

        if (null == gameObject)
        {
            return;
        }

        ClearPanelData();

        // m_Command is null until the first load, so the list is built on first show if the event
        // has not fired yet.
        if (null == m_Command)
        {
            OnStatic_Record_DataLoaded(null);
        }

        ResetPosition(m_GridParent);
    }

    public virtual void OnStatic_Record_DataLoaded(object arg)
    {
        if (null == gameObject)
        {
            return;
        }

        m_Command = RCD.m_GMCommand;

        CreateCommandGrids();
    }


    #region 界面初始化的设置

    /// <summary>
    /// 创建命令列表Grid
    /// </summary>
    private void CreateCommandGrids()
    {
        GameObject originObj = CoreUtility.findGameObjectX(gameObject, "Background.GMGrid");

        // Old buttons are destroyed first so that a rebuild after the data-loaded event does not
        // duplicate rows.
        CoreUtility.DestroyAllChildrenImmediate(m_GridParent);

        for (int i = 0, imax = m_Command.Count; i < imax; i++)
        {
            if (m_Command[i].Visible == 0)
            {
                continue;
            }

            GameObject go = NGUITools.AddChild(m_GridParent, originObj);

            if (null != go)
            {
                go.SetActive(true);
                NGUIX_UIUserData selfData = go.GetComponent<NGUIX_UIUserData>();
                // Stores the index in the full list, hidden commands included, so
                // OnGMCommandSelect can index m_Command directly.
                selfData.IntValue = i;

                UIControlUtil.SetLabelText(go, "Des", m_Command[i].ButtonText);
            }
        }
    }

    /// <summary>
    /// 清除界面上的数据显示
    /// </summary>
    private void ClearPanelData()
    {
        m_GMInput.value = string.Empty;
        UIControlUtil.SetLabelText(gameObject, "DescribeLabel", "");
    }

    /// <summary>
    /// 重新按照Grid格式排列
    /// </summary>
    /// <param name="tableObj"></param>
    private void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj)
        {
            return;
        }

        UITable uiTable = tableObj.GetComponent<UITable>();

        if (uiTable)
        {
            uiTable.Reposition();

            UIScrollView uiScrollView = tableObj.GetComponentInParent<UIScrollView>();

            if (uiScrollView)
            {
                uiScrollView.ResetPosition();
            }
        }
    }

    #endregion

 

    private void OnDoubleTap(Gesture gesture)
    {
        if (!visible)
        {
            ShowPanel();
        }
    }

    private void OnGMCommandSelect(GameObject obj)
    {
        NGUIX_UIUserData dataComponent = obj.GetComponent<NGUIX_UIUserData>();

        if (null != dataComponent)
        {
            SetPanelData(m_Command[dataComponent.IntValue]);
        }
    }


    private void SetPanelData(GMCommand data)
    {
        if (data == null)
        {
            return;
        }

        if (data.OnlyClient != 0)
        {
            // Commands flagged OnlyClient get a '#' prefix, which OnGMCommandSend uses to route
            // them to ClientGMProcessor instead of the server.
            m_GMInput.value = "#" + data.GmText;
        }
        else
        {
            m_GMInput.value = data.GmText;
        }

        UIControlUtil.SetLabelText(gameObject, "DescribeLabel", data.Describe);
    }

    private void OnGMCommandSend()
    {
        // The '#' is stripped before the text goes to the local processor, so "#foo" is passed on
        // as "foo".
        if (!string.IsNullOrEmpty(m_GMInput.value) && '#' == m_GMInput.value[0])
        {
            ClientGMProcessor.Proc(m_GMInput.value.Substring(1));
            return;
        }

        // Input with no space sends nothing; for "additem 1001 5" the command is "additem" and the
        // data is "1001 5".
        int pos = m_GMInput.value.IndexOf(' ');

        if (-1 != pos)
        {
            GMChatClientCmd chatDataCmd = new GMChatClientCmd();
            var command = Utf8Util.Bytes(m_GMInput.value.Substring(0, pos));
            var data = Utf8Util.Bytes(m_GMInput.value.Substring(pos + 1));
            // Each byte array is copied into its fixed-size buffer up to the shorter of the two
            // lengths, so longer text is cut off.
            System.Array.Copy(command, chatDataCmd.cmd_data.command, Mathf.Min(chatDataCmd.cmd_data.command.Length, command.Length));
            System.Array.Copy(data, chatDataCmd.cmd_data.data, Mathf.Min(chatDataCmd.cmd_data.data.Length, data.Length));
            Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, (byte)chat_command.GM_CHAT_CLIENTCMD_C, chatDataCmd);
        }
    }

    public void SendGMCommand(string commands, string parm)
    {
        // Both parts must be non-empty; otherwise nothing is sent.
        if (string.IsNullOrEmpty(commands) || string.IsNullOrEmpty(parm))
        {
            return;
        }

        GMChatClientCmd chatDataCmd = new GMChatClientCmd();
        var command = Utf8Util.Bytes(commands);
        var data = Utf8Util.Bytes(parm);
        System.Array.Copy(command, chatDataCmd.cmd_data.command, Mathf.Min(chatDataCmd.cmd_data.command.Length, command.Length));
        System.Array.Copy(data, chatDataCmd.cmd_data.data, Mathf.Min(chatDataCmd.cmd_data.data.Length, data.Length));
        Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, (byte)chat_command.GM_CHAT_CLIENTCMD_C, chatDataCmd);
    }
}
