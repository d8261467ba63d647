/*
 * Shows guild level rankings as a table of pooled rows and adds each guild's fund ranking value by
 * looking it up on RankListPanel.Me. SetMyRankData stores the list and the player's own ranking
 * data. ShowRankPanel fills one row per entry, reusing hidden rows before cloning the RankGrid
 * template. CloseRankPanel and OnDisable hide the rows and move them back to the pool. Rows are
 * rebuilt only when ShowRankPanel runs on a hidden panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankListSubPanel_GuildLevel : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
        m_ParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        m_GridObj = CoreUtility.findGameObjectX(gameObject, "RankGrid");
        m_PanelObj = CoreUtility.findGameObject(gameObject, "Panel");
        // The template row is hidden so that only its clones appear in the table.
        m_GridObj.SetActive(false);
    }

    public void SetMyRankData(List<RankingCache> rankData, MyRankingCache myData)
    {
        // Stored by reference. ShowRankPanel returns early while the list is null.
        m_MyRankListData = rankData;
        m_PlayerRankData = myData;
    }

    /// <summary>
    /// Moves every shown row to the pool, keeping their order, so rows are recycled and never
    /// destroyed.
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
        // Already visible means the rows are already built, so nothing is refreshed. Call
        // CloseRankPanel first to show new data.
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
            // A released row is taken from the front of the pool, and a new clone is made only
            // when the pool is empty.
            if (m_DeadRank.Count > 0)
            {
                newItem = m_DeadRank[0];
                m_DeadRank.RemoveAt(0);
            }
            else
            {
                newItem = NGUITools.AddChild(m_ParentObj, m_GridObj);
            }
            // If no row is obtained, that entry is skipped and gets no row.
            if (null != newItem)
            {
                m_AliveRank.Add(newItem);
                newItem.SetActive(true);

                RankingCache resultMoney = null;
                RankingCache resultDamage = null;
                // Looks up the same guild id in the other guild rankings. Only the money result is
                // used here, and the damage output is ignored.
                RankListPanel.Me.GetGuildRankData(m_MyRankListData[i].id, out resultMoney, out resultDamage);
                // A null result means the guild has no entry in that ranking, so the localized
                // RankingList_NoInRank text is shown instead of a value.
                if (resultMoney != null)
                {
                    UIControlUtil.SetLabelText(newItem, "Money", resultMoney.value.ToString());
                }
                else
                {
                    UIControlUtil.SetLabelText(newItem, "Money", Localization.Get("RankingList_NoInRank"));
                }
                // In this list the entry value is the level, shown as "Lv" followed by the number,
                // for example Lv12.
                UIControlUtil.SetLabelText(newItem, "Level", "Lv" + m_MyRankListData[i].value.ToString());
                UIControlUtil.SetLabelText(newItem, "Name", m_MyRankListData[i].name_str);
                UISprite iconRank = CoreUtility.findGameObjectComponent<UISprite>(newItem, "RankIcon");
                // Ranks 1 to 3 map to their own sprites, rank_01 to rank_03, with no number. Every
                // later rank uses rank_04 with its number in the label, so i = 9 shows 10.
                int index = System.Math.Min(i + 1, 4);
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
                    // The top row alone gets the F5C901 tint, and the rest get C9C9C9.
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
                    // Puts the entry id, cast to int, on the row's NGUIX_UIUserData.
                    data.IntValue = (int)m_MyRankListData[i].id;
                }
            }
        }
        // Runs after the loop so the table and scroll view measure the full set of filled rows.
        UIControlUtil.RepositionTable(m_ParentObj);
        UIControlUtil.RepositionUIScrollView(m_PanelObj);

        if (m_PlayerRankData != null)
        {
            // Shows the player's rank only when the data exists and the rank is above zero. A rank
            // of 0 shows NotHas.
            if (m_PlayerRankData.myData != null && m_PlayerRankData.rank > 0)
            {
                UIControlUtil.SetLabelText(gameObject, "MyRank", m_PlayerRankData.rank.ToString());
            }
            else
            {
                UIControlUtil.SetLabelText(gameObject, "MyRank", Localization.Get("NotHas"));
            }
            // dataObj and buttonObj come from the passed-in MyRankingCache. This panel makes
            // dataObj visible and restyles the button's first child sprite and label found.
            if (null != m_PlayerRankData.dataObj)
            {
                m_PlayerRankData.dataObj.SetActive(true);
            }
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
    /// Returns rows to the pool before hiding the panel, so OnDisable afterwards finds the live
    /// list already empty.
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
    /// Rows currently shown, in table order. Hidden rows waiting for reuse are in m_DeadRank.
    /// </summary>
    private List<GameObject> m_AliveRank = new List<GameObject>();
    private List<GameObject> m_DeadRank = new List<GameObject>();
}
