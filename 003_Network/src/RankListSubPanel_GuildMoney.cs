/*
 * Displays guild fund rankings as a table of pooled rows, adding a second value per guild that it
 * looks up from RankListPanel.Me. SetMyRankData must supply the list before ShowRankPanel, which
 * builds rows only while the panel is hidden. Rows come from a pool of released ones and are
 * cloned from the RankGrid template only when the pool runs out. CloseRankPanel and OnDisable put
 * every shown row back into the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankListSubPanel_GuildMoney : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
        m_ParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        m_GridObj = CoreUtility.findGameObjectX(gameObject, "RankGrid");
        m_PanelObj = CoreUtility.findGameObject(gameObject, "Panel");
        // The template stays inactive, and clones are placed under the table by
        // NGUITools.AddChild.
        m_GridObj.SetActive(false);
    }

    public void SetMyRankData(List<RankingCache> rankData, MyRankingCache myData)
    {
        // The list and cache are held by reference, so ShowRankPanel reads them as they are at
        // that moment.
        m_MyRankListData = rankData;
        m_PlayerRankData = myData;
    }

    /// <summary>
    /// Returns shown rows to the pool on disable, so the next build reuses them.
    /// </summary>
    public override void OnDisable()
    {
        for (int i = 0, count = m_AliveRank.Count; i < count; i++)
        {
            m_AliveRank[i].SetActive(false);
        }
        m_DeadRank.AddRange(m_AliveRank);
        m_AliveRank.Clear();
        base.OnDisable();
    }

    public void ShowRankPanel()
    {
        // Nothing happens when the panel is already visible, so rows are never refilled in place.
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_MyRankListData == null)
        {
            return;
        }

		gameObject.SetActive(true);
        for (int i = 0, count = m_MyRankListData.Count; i < count; i++)
        {
            GameObject newItem = null;
            // The earliest released row is reused first, and a clone is made only with an empty
            // pool.
            if (m_DeadRank.Count > 0)
            {
                newItem = m_DeadRank[0];
                m_DeadRank.RemoveAt(0);
            }
            else
            {
                newItem = NGUITools.AddChild(m_ParentObj, m_GridObj);
            }
            // Entries whose row cannot be obtained are skipped.
            if (null != newItem)
            {
                m_AliveRank.Add(newItem);
                newItem.SetActive(true);
                // Here the entry value is the guild fund, shown after the localized
                // RankListPanel_GuildFundDes text.
                UIControlUtil.SetLabelText(newItem, "Money", Localization.Get("RankListPanel_GuildFundDes") +" "+ m_MyRankListData[i].value.ToString());

                RankingCache resultMoney = null;
                RankingCache resultDamage = null;
                // Looks up the same guild id in the other guild rankings. Only the second output,
                // resultDamage, is used below.
                RankListPanel.Me.GetGuildRankData(m_MyRankListData[i].id, out resultMoney, out resultDamage);
                // When that lookup finds nothing, the Level label shows RankingList_NoInRank.
                // Otherwise it shows "Lv" and that result's value, for example Lv5.
                if (resultDamage != null)
                {
                    UIControlUtil.SetLabelText(newItem, "Level", "Lv" + resultDamage.value.ToString());
                }
                else
                {
                    UIControlUtil.SetLabelText(newItem, "Level", Localization.Get("RankingList_NoInRank"));
                }
                UIControlUtil.SetLabelText(newItem, "Name", m_MyRankListData[i].name_str);
                // The first three entries get sprites rank_01 to rank_03 with no number. Later
                // entries share rank_04 and show their position, so i = 4 gives label 5.
                int index = System.Math.Min(i + 1, 4);
                UISprite iconRank = CoreUtility.findGameObjectComponent<UISprite>(newItem, "RankIcon");
                if (null != iconRank)
                {
                    iconRank.spriteName = "rank_" + (index <= 9 ? "0" : "") + index.ToString();
                    iconRank.MakePixelPerfect();
                }
                UILabel labelRank = CoreUtility.findGameObjectComponent<UILabel>(newItem, "RankLabel");
                if (null != labelRank)
                {
                    labelRank.text = index > 3 ? (i + 1).ToString() : "";
                }
                UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(newItem, "Icon");
                if (null != icon)
                {
                    icon.spriteName = GuildIcon.GetGuildIcon(m_MyRankListData[i].icon);
                }
                UISprite bg = CoreUtility.findGameObjectComponent<UISprite>(newItem, "Bg");
                if (null != bg)
                {
                    // The first row's background is F5C901, and all other rows use C9C9C9.
                    if (i == 0)
                    { 
                        bg.color = NGUIText.ParseColor("[F5C901]", 1);
                    }
                    else
                    { 
                        bg.color = NGUIText.ParseColor("[C9C9C9]", 1);
                    }
                }
                NGUIX_UIUserData data = newItem.GetComponent<NGUIX_UIUserData>();
                if (null != data)
                {
                    // Keeps the entry id, cast to int, on the row's NGUIX_UIUserData.
                    data.IntValue = (int)m_MyRankListData[i].id;
                }
            }
        }
        // Repositioning after the loop lets the table and scroll view size themselves to all rows.
        UIControlUtil.RepositionTable(m_ParentObj);
        UIControlUtil.RepositionUIScrollView(m_PanelObj);

        if (m_PlayerRankData != null)
        {
            // The rank number appears only for existing player data with a rank above 0. Otherwise
            // NotHas is shown.
            if (m_PlayerRankData.myData != null && m_PlayerRankData.rank > 0)
            {
                UIControlUtil.SetLabelText(gameObject, "MyRank", m_PlayerRankData.rank.ToString());
            }
            else
            {
                UIControlUtil.SetLabelText(gameObject, "MyRank", Localization.Get("NotHas"));
            }
            if (null != m_PlayerRankData.dataObj)
            {
                m_PlayerRankData.dataObj.SetActive(true);
            }
            // The first sprite and label found under the button are set to button_01 and white.
            if (null != m_PlayerRankData.buttonObj)
            {
                UISprite buttonSprite = m_PlayerRankData.buttonObj.GetComponentInChildren<UISprite>();
                if (null != buttonSprite)
                {
                    buttonSprite.spriteName = "button_01";
                }
                UILabel buttonLabel = m_PlayerRankData.buttonObj.GetComponentInChildren<UILabel>();
                if (null != buttonLabel)
                {
                    buttonLabel.color = NGUIText.ParseColor("[FFFFFF]", 1);
                }
            }
        }
    }

    /// <summary>
    /// Pools the rows before hiding the panel, leaving nothing for the following OnDisable to move.
    /// </summary>
    public void CloseRankPanel()
    {
        for (int i = 0, count = m_AliveRank.Count; i < count; i++)
        {
            m_AliveRank[i].SetActive(false);
        }
        m_DeadRank.AddRange(m_AliveRank);
        m_AliveRank.Clear();
        gameObject.SetActive(false);
    }

    private GameObject m_ParentObj = null;
    private GameObject m_PanelObj = null;
    private GameObject m_GridObj = null;
    private List<RankingCache> m_MyRankListData = null;
    private MyRankingCache m_PlayerRankData;
    /// <summary>
    /// Rows shown now, in table order. Released rows wait in m_DeadRank.
    /// </summary>
    private List<GameObject> m_AliveRank = new List<GameObject>();
    private List<GameObject> m_DeadRank = new List<GameObject>();
}
