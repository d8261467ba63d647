using UnityEngine;

/// <summary>
/// GM commands the client runs itself (typed into the GM helper after '#'):
/// "show PanelName" and "close PanelName" open and close a panel.
/// </summary>
public static class ClientGMProcessor
{
    public static void Proc(string command)
    {
        string[] words = (command ?? string.Empty).Trim().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        PanelBase panel = words.Length > 1 ? PanelManager.GetPanel(words[1]) : null;
        if (null == panel)
        {
            Debug.Log("ClientGMProcessor: unknown command " + command);
            return;
        }
        if ("show" == words[0])
            panel.ShowPanel();
        else if ("close" == words[0])
            panel.ClosePanel();
        else
            Debug.Log("ClientGMProcessor: unknown command " + command);
    }
}
