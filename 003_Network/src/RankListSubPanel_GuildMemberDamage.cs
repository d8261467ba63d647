/*
 * Lists guild member damage rankings in a scrolling table of pooled rows, followed by the player's
 * own rank. Awake caches the table, the scroll panel and the hidden row template. SetMyRankData
 * stores the list that ShowRankPanel turns into rows, one per entry. CloseRankPanel and OnDisable
 * hide the rows in use and hand them back to a pool, which the next ShowRankPanel drains before it
 * clones new rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankListSubPanel_GuildMemberDamage : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
        m_ParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        m_GridObj = CoreUtility.findGameObjectX(gameObject, "RankGrid");
        m_PanelObj = CoreUtility.findGameObject(gameObject, "Panel");
        // Hidden because it is only cloned and never shown itself.
        m_GridObj.SetActive(false);
    }

    public void SetMyRankData(List<RankingCache> rankData, MyRankingCache myData)
    {
        // References are kept and not copied, so later edits to the list reach the next
        // ShowRankPanel.
        m_MyRankListData = rankData;
        m_PlayerRankData = myData;
    }

    /// <summary>
    /// Moves the shown rows into the pool in their table order, so reuse later refills them in the
    /// same order.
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
        // A panel that is already active is left untouched, including its old rows.
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        if (m_MyRankListData == null)
        {
            return;
        }

		gameObject.SetActive(true);
        // An empty list opens the panel with no rows but still updates the own-rank section.
        for (int i = 0, count = m_MyRankListData.Count; i < count; i++)
        {
            GameObject newItem = null;
            // Pool first: RemoveAt(0) takes the earliest released row. Any surplus pooled rows
            // remain hidden.
            if (m_DeadRank.Count > 0)
            {
                newItem = m_DeadRank[0];
                m_DeadRank.RemoveAt(0);
            }
            else
            {
                newItem = NGUITools.AddChild(m_ParentObj, m_GridObj);
            }
            // A missing row makes the entry be skipped.
            if (null != newItem)
            {
                m_AliveRank.Add(newItem);
                newItem.SetActive(true);
                // The entry value is shown after the localized Rank_InsDamage text. The Level
                // label is always set to NotHas here.
                UIControlUtil.SetLabelText(newItem, "Damage", Localization.Get("Rank_InsDamage") + " " + m_MyRankListData[i].value.ToString());
                UIControlUtil.SetLabelText(newItem, "Level", Localization.Get("NotHas"));
                UIControlUtil.SetLabelText(newItem, "Name", m_MyRankListData[i].name_str);
                UISprite iconRank = CoreUtility.findGameObjectComponent<UISprite>(newItem, "RankIcon");
                // index is at most 4, so the "0" prefix always applies. i = 0 gives rank_01 with
                // an empty label, and i = 7 gives rank_04 with label 8.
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
                    // Only the first row differs, with an F5C901 background, and all others use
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
                    // The id is narrowed to int and stored on the row's NGUIX_UIUserData.
                    data.IntValue = (int)m_MyRankListData[i].id;
                }
            }
        }
        // Layout runs after every row is filled, so spacing and scroll bounds cover all rows.
        UIControlUtil.RepositionTable(m_ParentObj);
        UIControlUtil.RepositionUIScrollView(m_PanelObj);

        if (m_PlayerRankData != null)
        {
            // A positive rank with existing player data shows the number. Anything else shows
            // NotHas.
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
            // This restyles a button owned by the MyRankingCache passed in, setting its first
            // child sprite to button_01 and its label to white.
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
    /// Releases rows the same way OnDisable does and then hides the panel, so the release does not
    /// happen twice.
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
    /// Shown rows in table order. m_DeadRank keeps the hidden ones for reuse.
    /// </summary>
    private List<GameObject> m_AliveRank = new List<GameObject>();
    private List<GameObject> m_DeadRank = new List<GameObject>();
}
