/*
 * Builds a scrolling table of guild damage rankings from the list passed to SetMyRankData, then
 * fills in the player's own rank line. Awake finds the table, the hidden row template and the
 * scroll panel. ShowRankPanel turns each list entry into a row, taking rows from a pool of
 * released ones first and cloning the template only when the pool is empty. CloseRankPanel and
 * OnDisable both hide every row in use and return it to the pool, so rows are reused and never
 * destroyed. SetMyRankData must be called before ShowRankPanel, which does nothing while the data
 * is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankListSubPanel_GuildDamage : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
        m_ParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        m_GridObj = CoreUtility.findGameObjectX(gameObject, "RankGrid");
        m_PanelObj = CoreUtility.findGameObject(gameObject, "Panel");
        // The template row stays hidden because it serves only as the source that
        // NGUITools.AddChild clones under the table.
        m_GridObj.SetActive(false);
    }

    public void SetMyRankData(List<RankingCache> rankData, MyRankingCache myData)
    {
        // Both references are stored as given and not copied, so later changes the caller makes to
        // the list show up on the next ShowRankPanel.
        m_MyRankListData = rankData;
        m_PlayerRankData = myData;
    }

    /// <summary>
    /// Returns every row in use to the pool when the panel is disabled, so the next ShowRankPanel
    /// starts with an empty live list and reuses these rows.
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
        // Rows are built only while the panel is hidden, so a call on an already active panel
        // returns without refreshing anything.
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_MyRankListData == null)
        {
            return;
        }

		gameObject.SetActive(true);
        // An empty list still opens the panel with no rows, and the own-rank section below is
        // still filled.
        for (int i = 0, count = m_MyRankListData.Count; i < count; i++)
        {
            GameObject newItem = null;
            // Pooled rows are taken from the front, so they come back in the order they were
            // released, which is their old table order. Pooled rows that are not needed stay
            // hidden.
            if (m_DeadRank.Count > 0)
            {
                newItem = m_DeadRank[0];
                m_DeadRank.RemoveAt(0);
            }
            else
            {
                newItem = NGUITools.AddChild(m_ParentObj, m_GridObj);
            }
            if (null != newItem)
            {
                m_AliveRank.Add(newItem);
                newItem.SetActive(true);
                // Every label is rewritten because a recycled row still holds the text from its
                // previous use.
                UIControlUtil.SetLabelText(newItem, "Damage", Localization.Get("Rank_InsDamage") + " " + m_MyRankListData[i].value.ToString());
                UIControlUtil.SetLabelText(newItem, "Level", Localization.Get("NotHas"));
                UIControlUtil.SetLabelText(newItem, "Name", m_MyRankListData[i].name_str);
                // Capped at 4. Entries 0 to 2 get sprites rank_01 to rank_03 and an empty rank
                // label, and every later entry shares rank_04 and shows its number. For i = 5,
                // index is 4, the sprite is rank_04 and the label reads 6.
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
                    // Only the first entry gets the F5C901 background tint, and all others get
                    // C9C9C9.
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
                    // The entry id is kept on the row's NGUIX_UIUserData, narrowed to int by the
                    // cast.
                    data.IntValue = (int)m_MyRankListData[i].id;
                }
            }
        }
        // Layout is recalculated only after all rows are active and filled, so table and scroll
        // bounds include every row.
        UIControlUtil.RepositionTable(m_ParentObj);
        UIControlUtil.RepositionUIScrollView(m_PanelObj);

        if (m_PlayerRankData != null)
        {
            // A number is shown only when player data exists and the rank is positive. Otherwise
            // the localized NotHas text is used.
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
    /// Does the same release as OnDisable and then hides the panel. Because the live list is
    /// already empty, any OnDisable pass that follows moves nothing again.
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
    /// Rows on screen, in table order. m_DeadRank holds hidden rows waiting for reuse, and a row
    /// sits in only one of the two lists at a time.
    /// </summary>
    private List<GameObject> m_AliveRank = new List<GameObject>();
    private List<GameObject> m_DeadRank = new List<GameObject>();
}
