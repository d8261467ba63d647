/*
 * Shows the ranking as a list that loads in pages. ArenaRobotPanel requests the first page, and
 * each reply appends its rows and records the last rank received. A reply with fewer than
 * NumOfRankRequire entries marks the end of the list. Scrolling near the bottom requests the next
 * page, and further requests are blocked until a 5-second one-shot timer clears the flag. After
 * rows are appended, the scroll bar is rescaled so the view stays on the same rows. ClearData
 * destroys the rows and allows loading again.
 */
using System;
using UnityEngine;
using Network;

public class SubPanelArenaRobot_Rank : SubPanelBase
{
    public SubPanelArenaRobot_Rank()
    {

    }

    public override void Awake()
    {
        base.Awake();

        m_RankGridObj = CoreUtility.findGameObject(gameObject, "RankGrid");
        m_RankGridObj.SetActive(false);
        m_RankParentObj = CoreUtility.findGameObjectX(gameObject, "ClipPanel.Table");
        m_RankScrollView = CoreUtility.findGameObjectComponent<UIScrollView>(gameObject, "ClipPanel");
        if (null != m_RankScrollView)
        {
            if (null != m_RankScrollView.verticalScrollBar)
            {
                // Every scroll-bar movement calls OnRankDraging, which decides whether to load the
                // next page.
                m_RankScrollView.verticalScrollBar.onChange.Add(new EventDelegate(OnRankDraging));
            }
        }
    }

    private void SetGridData(GameObject obj, ShadowRankInfo info)
    {
        UIControlUtil.SetLabelText(obj, "Name", info.name_str);
        UIControlUtil.SetLabelText(obj, "Level", "Lv" + info.m_level.ToString());

        var awardList = RCD.GetShadowPriceByRank(info.m_rank);
        // With fewer than two awards, the money and honour labels keep whatever text the template
        // row had.
        if (null != awardList && awardList.Count >= 2)
        {
            UIControlUtil.SetLabelText(obj, "Money", awardList[0].item_num.ToString());
            UIControlUtil.SetLabelText(obj, "Honour", awardList[1].item_num.ToString());
        }

        UISprite rankIcon = CoreUtility.findGameObjectComponent<UISprite>(obj, "RankIcon");
        // Ranks 1 to 3 get sprites rank_01 to rank_03 and an empty label. Any rank from 4 up uses
        // rank_04 with the number in the label, so rank 12 shows rank_04 and "12".
        int rankRealValue = System.Math.Min((int)(info.m_rank), 4);
        if (null != rankIcon)
        {
            rankIcon.spriteName = "rank_0" + rankRealValue.ToString();
            rankIcon.MakePixelPerfect();
        }
        UILabel rankLabel = CoreUtility.findGameObjectComponent<UILabel>(obj, "RankLabel");
        if (null != rankLabel)
        {
            rankLabel.text = (rankRealValue > 3) ? info.m_rank.ToString() : "";
        }

        UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon");
        if (null != icon)
        {
            icon.spriteName = RankListPanel.SpriteHead0[(int)info.m_icon];
        }
    }

    public void ClearData()
    {
        m_RankInfoOver = false;
        CoreUtility.DestroyAllChildrenImmediate(m_RankParentObj);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UIControlUtil.RepositionTable(m_RankParentObj);
        UIControlUtil.RepositionUIScrollViewInChildren(gameObject, "ClipPanel");
    }

    public void OnRetRankShadowCmd(RetRankShadowCmd cmd)
    {
        if (null == cmd)
        {
            return;
        }

        // A short page means the server has no more ranks, which stops OnRankDraging from asking
        // again.
        if (cmd.num < NumOfRankRequire)
        {
            m_RankInfoOver = true;
        }

        if (cmd.num > 0)
        {
            for (int i = 0, iMax = cmd.rank.Length; i < iMax; ++i)
            {
                GameObject go = NGUITools.AddChild(m_RankParentObj, m_RankGridObj);
                go.SetActive(true);

                NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(go);
                // The full entry is kept so OnCheckRobot can build a robot's info without another
                // request.
                userData.ObjectValue = cmd.rank[i];

                // 设置数据
                SetGridData(go, cmd.rank[i]);

                if (0 != cmd.rank[i].m_char_id)
                {
                    userData.IntValue = (int)cmd.rank[i].m_char_id;
                    userData.BoolValue = true;

                }
                else
                {
                    userData.IntValue = (int)cmd.rank[i].m_table_id;
                    userData.BoolValue = false;

                }
            }

            // Assumes rows come in ascending rank order; the next page starts after this value.
            m_CurMaxRank = cmd.rank[cmd.rank.Length - 1].m_rank;

        }

        // The value is read before the reposition. With the list at the bottom (1.0) and 16 rows,
        // adding 16 rows gives 1.0*(32-16)/32 = 0.5, which keeps the previous last row in view.
        float onePercent = m_RankScrollView.verticalScrollBar.value;
        UIControlUtil.RepositionTable(m_RankParentObj);
        UIControlUtil.RepositionUIScrollViewInChildren(gameObject, "ClipPanel");

        long tableChildrenCount = m_RankParentObj.transform.childCount;
        // 如果没有融入任何新的数据， 那么 啥都不用做
        // 需要判断这个整个数据为0的情况
        if (cmd.num != 0 && tableChildrenCount != 0)
        {
            m_RankScrollView.verticalScrollBar.value = (onePercent * (tableChildrenCount - cmd.num)) / tableChildrenCount;
        }

    }

    public void OnRankChange()
    {
        UIControlUtil.SetLabelText(gameObject, "MyRank", ArenaRobotPanel.Me.MyRank.ToString());
        var awardList = RCD.GetShadowPriceByRank((uint)ArenaRobotPanel.Me.MyRank);
        if (null != awardList && awardList.Count >= 2)
        {
            UIControlUtil.SetLabelText(gameObject, "MyRankMoney", awardList[0].item_num.ToString());
            UIControlUtil.SetLabelText(gameObject, "MyRankHonour", awardList[1].item_num.ToString());
        }
        else
        {
            UIControlUtil.SetLabelText(gameObject, "MyRankMoney", "0");
            UIControlUtil.SetLabelText(gameObject, "MyRankHonour", "0");
        }
    }

    public void OnRankDraging()
    {
        // 垂直方向移动到最底端，则开始发送请求协议，请求更多的排名信息
        if (m_RankInfoOver)
        {
            return;
        }

        // Within 1% of the bottom of the scroll bar counts as reaching the end.
        if ((1 - m_RankScrollView.verticalScrollBar.value) < 0.01)
        {
            if (m_IsSendRankRequire)
            {
                return;
            }

            // 发送请求，请求更多的排名信息
            GetRankShadowCmd cmd = new GetRankShadowCmd();
            // With m_CurMaxRank at 16, this requests first 17 and last 33.
            cmd.first = m_CurMaxRank + 1;
            cmd.last = m_CurMaxRank + NumOfRankRequire + 1;
            Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.GET_RANK_SHADOWCMD_C, cmd);
            // The flag is cleared only by the timer, not by the reply, so at most one page request
            // goes out every 5 seconds.
            m_IsSendRankRequire = true;

            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(5.0f, new UtilTimer.OnTimerCallback(OnTimeOut));
        }
    }

    private void OnTimeOut()
    {
        m_IsSendRankRequire = false;
    }

    public void OnCheckRobot(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponentInParent<NGUIX_UIUserData>();
        // A real character is looked up by its id. A robot's info is built locally from the cached
        // entry, copying 32 name bytes, with m_icon used as the role.
        if (userData.BoolValue)
        {
            PlayerInfoPanel.Me.CheckPlayerInfo((uint)(userData.IntValue), CheckInfoFrom.CkeckInfo_FromNormal, null);
        }
        else
        {
            ShadowRankInfo rankInfo = userData.ObjectValue as ShadowRankInfo;

            BeWatchPlayerDataClientCmd cmd = new BeWatchPlayerDataClientCmd();
            cmd.online = false;
            System.Array.Copy(rankInfo.m_name, cmd.info.name, 32);
            cmd.info.power = rankInfo.m_power;
            cmd.info.level = rankInfo.m_level;
            cmd.info.role = (byte)(rankInfo.m_icon);

            PlayerInfoPanel.Me.OnBeWatchRobotData(cmd);
        }
    }

    /// <summary>
    /// Also used for ArenaRobotPanel's first request and for the end-of-list check, so changing it
    /// changes both the page size and the end detection.
    /// </summary>
    public static ushort NumOfRankRequire = 16;  // 每次请求16个玩家数据

    #region 变量数据

    private GameObject m_RankGridObj = null;
    private GameObject m_RankParentObj = null;
    private UIScrollView m_RankScrollView = null;

    private bool m_IsSendRankRequire = false; // 限制请求的次数

    private bool m_RankInfoOver = false; // 默认还有下一页可供提取信息
    private uint m_CurMaxRank = 0; // 当前最大排名信息
    #endregion
}
