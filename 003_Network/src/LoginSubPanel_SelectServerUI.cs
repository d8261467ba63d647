/*
 * Builds the login server picker from LoginSystem.AccessServerList, split into pages called zones
 * of MaxServerPrePage servers each. FillAccessServerList decides on open whether to preselect a
 * server and whether to show the picker; Init_ServerUI rebuilds one zone tab per page from a
 * hidden template, and SelectZone fills the fixed ServerGrid_0 to ServerGrid_9 slots for one page.
 * Tabs and slots carry an NGUIX_UIUserData: tabs hold their 1-based page number, slots hold
 * game_id in IntValue and zone_id in LongValue, which the click handlers read back to call
 * LoginSystem.SelectServer.
 */
using UnityEngine;

/// <summary>
/// 自选服务器面板
/// </summary>
public class LoginSubPanel_SelectServerUI : SubPanelBase
{
    /// <summary>
    /// Servers per page, and also the number of ServerGrid_N slots SelectZone expects under
    /// ServerTable, numbered 0 to 9.
    /// </summary>
    public const int MaxServerPrePage = 10;

    private GameObject SelectServerUI = null;

    /// <summary>
    /// Label on the recent-server button; SetLastLoginServer writes either a prompt or the page
    /// number, zone text and server name into it.
    /// </summary>
    private UILabel m_LastLoginServerName;


    private GameObject ServerTable = null;      // UITable节点

    private GameObject ZoneGrid_template = null;      // 大区Grid模板
    private UITable ZoneListTable = null;      // 大区列表UITable
    private UIScrollView ZoneListPanel = null;      // 大区列表ScrollView

    private GameObject LastServerGrid = null;
    /// <summary>
    /// 初始化节点
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        SelectServerUI = CoreUtility.findGameObject(gameObject, "SelectServerUI");
        LastServerGrid = CoreUtility.findGameObject(SelectServerUI, "LastServerGrid");
        ServerTable = CoreUtility.findGameObject(SelectServerUI, "ServerTable");
        ZoneListPanel = CoreUtility.findGameObjectComponent<UIScrollView>(SelectServerUI, "ZoneListPanel");
        ZoneListTable = CoreUtility.findGameObjectComponent<UITable>(ZoneListPanel.gameObject, "ZoneListTable");
        ZoneGrid_template = CoreUtility.findGameObject(ZoneListPanel.gameObject, "ZoneGrid");
        // The template stays disabled so it never shows itself; Init_ServerUI clones it and
        // activates each clone.
        ZoneGrid_template.SetActive(false);
        m_LastLoginServerName = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "ServerButton.RecentServer");
        // The picker starts hidden; FillAccessServerList or ShowServerList reveal it.
        HideServerList();
    }

    /// <summary>
    /// 填充登陆游戏的服务器列表
    /// </summary>
    public void FillAccessServerList()
    {
        //首先设置登录界面上服务器状态按钮显示
        gameObject.SetActive(TSingleton<LoginSystem>.Me.AccessServerList.Count > 0);

        ServerListInfo sylar_last = TSingleton<LoginSystem>.Me.GetLastServer();
        // With no last server the first server in the list becomes the selection; only when even
        // that is missing is the picker opened, and ShowServerList does nothing on an empty list.
        if (null == sylar_last)
        {
            ServerListInfo sylar_first = TSingleton<LoginSystem>.Me.GetServerByIndex(0);
            if (null != sylar_first)
            {
                TSingleton<LoginSystem>.Me.SelectServer(sylar_first.game_id, sylar_first.zone_id);
                HideServerList();
            }
            else
            {
                // 默认的服务器信息要么不存在，要么是无效的
                ShowServerList();
            }
        }
        else
        {
            // 正常时，设置最近登陆角色为默认服务器，但没必要会RequestServerList
            Init_ServerUI();
            HideServerList();
        }
        // Runs on every path so the recent-server label reflects the selection just made.
        SetLastLoginServer();
    }

    private void ShowServerList()
    {
        if (TSingleton<LoginSystem>.Me.AccessServerList.Count <= 0)
            return;

        SelectServerUI.SetActive(true);
        Init_ServerUI();
    }

    private void HideServerList()
    {
        SelectServerUI.SetActive(false);
    }

    private void SetLastLoginServer()
    {
        ServerListInfo sylar = TSingleton<LoginSystem>.Me.GetLastServer();
        if (null == sylar)
        {
            // Without a last server the label asks the user to pick when servers exist, and
            // reports a failed list when there are none.
            m_LastLoginServerName.text = Localization.Get(TSingleton<LoginSystem>.Me.AccessServerList.Count > 0 ? "Text_PleaseSelectServer" : "Text_SeverListFailed");
            SetLastServerGridNull();
            return;
        }
        SetServerGrid(LastServerGrid, sylar, false);

        int serverIndex = TSingleton<LoginSystem>.Me.GetServerIndex(sylar.game_id, sylar.zone_id);
        // The page number comes from the server's list index: index 25 gives 25 / 10 + 1 = 3, so
        // the label shows the third zone before the server name.
        m_LastLoginServerName.text = ColorStringUtil.NumToTextNum((uint)(serverIndex / MaxServerPrePage + 1)) + Localization.Get("Text_Zone") + " " + sylar.ServerName;
    }

    public void Init_ServerUI()
    {
        ushort last_game_id = TSingleton<LoginSystem>.Me.LastGameId;
        ushort last_zone_id = TSingleton<LoginSystem>.Me.LastZoneId;

        System.Collections.Generic.List<ServerListInfo> list = TSingleton<LoginSystem>.Me.AccessServerList;
        if (list.Count <= 0)
            return;

        // Old tabs are destroyed immediately so that GetComponentsInChildren in SelectZone only
        // finds the new ones.
        CoreUtility.DestroyAllChildrenImmediate(ZoneListTable.gameObject);

        // Ceiling division: 23 servers give 23 / 10 = 2 plus 1 for the remainder, so 3 tabs; 20
        // servers give exactly 2.
        int page_num = list.Count / MaxServerPrePage + (0 == (list.Count % MaxServerPrePage) ? 0 : 1);
        for (int i = 0; i < page_num; i++)
        {
            GameObject zoneTab = NGUITools.AddChild(ZoneListTable.gameObject, ZoneGrid_template);
            zoneTab.SetActive(true);
            NGUIX_UIUserData data = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(zoneTab);
            // Tabs are numbered from 1, matching the zone_idx that SelectZone and OnZoneSelect
            // use.
            data.IntValue = i + 1;
            CoreUtility.findGameObjectComponent<UILabel>(zoneTab, "ZoneName").text = ColorStringUtil.NumToTextNum((uint)(i + 1)) + Localization.Get("Text_Zone");
        }
        ZoneListTable.Reposition();
        ZoneListPanel.ResetPosition();
        int index = TSingleton<LoginSystem>.Me.GetServerIndex(last_game_id, last_zone_id);
        // Opens on the page holding the last server; an index of 0 or below falls back to page 1,
        // which is also where index 0 sits.
        if (index > 0)
            SelectZone(index / MaxServerPrePage + 1);
        else
            SelectZone(1);
    }

    private void SetLastServerGridNull()
    {
        if (null == LastServerGrid)
            return;

        CoreUtility.findGameObjectComponent<UISprite>(LastServerGrid, "ServerFlag").spriteName = "";
        CoreUtility.findGameObjectComponent<UILabel>(LastServerGrid, "ServerState").text = "";
        CoreUtility.findGameObjectComponent<UILabel>(LastServerGrid, "ServerName").text = Localization.Get(TSingleton<LoginSystem>.Me.AccessServerList.Count > 0 ? "Text_PleaseSelectServer" : "Text_SeverListFailed");
        NGUIX_UIUserData data = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(LastServerGrid);
        data.IntValue = 0;
        // Zeroing both ids makes OnServerSelect ignore clicks on this empty slot.
        data.LongValue = 0;
    }

    private void SetServerGrid(GameObject server, ServerListInfo info, bool newServer)
    {
        NGUIX_UIUserData data = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(server);
        data.IntValue = info.game_id;
        data.LongValue = info.zone_id;
        CoreUtility.findGameObjectComponent<UILabel>(server.gameObject, "ServerName").text = info.ServerName;
        // The newServer flag wins over the sign == 1 hot marker; otherwise flag sprite and state
        // text are both cleared so a reused slot keeps no old badge.
        if (newServer)
        {
            CoreUtility.findGameObjectComponent<UISprite>(server.gameObject, "ServerFlag").spriteName = "groove_full_02";
            CoreUtility.findGameObjectComponent<UILabel>(server.gameObject, "ServerState").text = Localization.Get("Login_New");
        }
        else if (1 == info.sign)
        {
            CoreUtility.findGameObjectComponent<UISprite>(server.gameObject, "ServerFlag").spriteName = "groove_full_03";
            CoreUtility.findGameObjectComponent<UILabel>(server.gameObject, "ServerState").text = Localization.Get("Login_Hot");
        }
        else
        {
            CoreUtility.findGameObjectComponent<UISprite>(server.gameObject, "ServerFlag").spriteName = "";
            CoreUtility.findGameObjectComponent<UILabel>(server.gameObject, "ServerState").text = "";
        }
    }

    private void SelectZone(int zone_idx)
    {
        m_SelectZone = zone_idx;
        NGUIX_UIUserData[] cs = ZoneListTable.GetComponentsInChildren<NGUIX_UIUserData>();

        foreach (NGUIX_UIUserData c in cs)
        {
            // Highlights the chosen tab and resets all others; every NGUIX_UIUserData under the
            // table is expected to sit on a tab with a UISprite.
            c.GetComponent<UISprite>().spriteName = (c.IntValue == zone_idx) ? "button_middle_01" : "button_middle_03";
        }

        // Page zone_idx covers list indexes from (zone_idx - 1) * 10 up to but not including
        // zone_idx * 10; page 2 shows indexes 10 to 19 in slots 0 to 9.
        int show_min = (zone_idx - 1) * MaxServerPrePage;
        int show_max = zone_idx * MaxServerPrePage;
        int j = 0;
        for (int i = show_min; i < show_max; ++i)
        {
            ServerListInfo s = TSingleton<LoginSystem>.Me.GetServerByIndex(i);
            // The loop stops at the first missing server and the while loop below hides the rest,
            // so a last page of 3 servers shows only slots 0 to 2.
            if (null == s) break;
            GameObject server = CoreUtility.findGameObject(ServerTable, "ServerGrid_" + j);
            server.SetActive(true);
            j++;
            // Only list index 0, the first server overall, is marked new, so that badge appears on
            // page 1 only.
            SetServerGrid(server, s, (0 == i));
        }
        while (j < MaxServerPrePage)
        {
            GameObject server = CoreUtility.findGameObject(ServerTable, "ServerGrid_" + j);
            server.SetActive(false);
            j++;
        }
    }

    /// <summary>
    /// 选择某个服务器
    /// </summary>
    public void OnServerSelect(GameObject obj)
    {
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
            return;

        // Slots cleared by SetLastServerGridNull hold zeros and are ignored here.
        if (0 == data.IntValue || 0 == data.LongValue)
            return;

        // After selecting, the recent-server label is refreshed and the picker closes.
        TSingleton<LoginSystem>.Me.SelectServer((ushort)data.IntValue, (ushort)data.LongValue);
        SetLastLoginServer();
        HideServerList();
    }

    /// <summary>
    /// 按大区选择
    /// </summary>
    public void OnZoneSelect(GameObject obj)
    {
        NGUIX_UIUserData data = obj.GetComponent<NGUIX_UIUserData>();
        if (null == data)
            return;

        if (m_SelectZone == data.IntValue)
            return;

        SelectZone(data.IntValue);
    }

    /// <summary>
    /// Starts at -1 so no 1-based tab matches before the first SelectZone call.
    /// </summary>
    private int m_SelectZone = -1;      // 当前选中大区
}
