/*
 * Builds the player level ranking table, and for each player fetches the power, tower and arena
 * entries from RankListPanel.Me to fill extra labels. SetMyRankData hands in the list and the
 * player's own ranking cache. ShowRankPanel then fills one pooled row per entry and sets the
 * own-rank line. Rows are recycled: CloseRankPanel and OnDisable move them into a hidden pool that
 * ShowRankPanel draws from before cloning the RankGrid template. A panel that is already active is
 * never rebuilt, so it must be closed before new data can be shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankListSubPanel_PlayerLevel : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
        m_ParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        m_GridObj = CoreUtility.findGameObjectX(gameObject, "RankGrid");
        m_PanelObj = CoreUtility.findGameObject(gameObject, "Panel");
        // The template is hidden, and only its clones under the table are shown.
        m_GridObj.SetActive(false);
    }

    public void SetMyRankData(List<RankingCache> rankData, MyRankingCache myData)
    {
        // Stored by reference, so the list's state at ShowRankPanel time decides the rows.
        m_MyRankListData = rankData;
        m_PlayerRankData = myData;
    }

    /// <summary>
    /// Moves every shown row to the pool in table order whenever the panel is disabled.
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
        // Rows are built only when the panel opens from hidden. An open panel keeps its current
        // rows.
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        // Without data the panel is not opened at all.
        if (m_MyRankListData == null)
        {
            return;
        }

		gameObject.SetActive(true);
        for (int i = 0, count = m_MyRankListData.Count; i < count; i++)
        {
            GameObject newItem = null;
            // Reuses the oldest released row first, and a new clone is made only for an empty
            // pool. Unneeded pooled rows stay hidden.
            if (m_DeadRank.Count > 0)
            {
                newItem = m_DeadRank[0];
                m_DeadRank.RemoveAt(0);
            }
            else
            {
                newItem = NGUITools.AddChild(m_ParentObj, m_GridObj);
            }
            // An entry with no row is skipped.
            if (null != newItem)
            {
                m_AliveRank.Add(newItem);
                newItem.SetActive(true);

                RankingCache resultPower = null;
                RankingCache resultTowerLevel = null;
                RankingCache resultScore = null;
                RankingCache resultLevel = null;
                // Looks up the same player id in the four personal rankings. The level result is
                // not used here, because this list's own value already is the level.
                RankListPanel.Me.GetPersionalRankData(m_MyRankListData[i].id, out resultLevel, out resultPower, out resultScore,out resultTowerLevel);

                // Each ranking is handled separately, and a null result means the player is not
                // ranked there, so that label shows RankingList_NoInRank instead of a value.
                if (resultPower == null)
                {
                    UIControlUtil.SetLabelText(newItem, "Power", Localization.Get("RankingList_NoInRank"));
                }
                else
                {
                    UIControlUtil.SetLabelText(newItem, "Power", Localization.Get("Text_CombatPower") + " " + resultPower.value.ToString());
                }
                if (resultTowerLevel == null)
                {
                    UIControlUtil.SetLabelText(newItem, "Tower", Localization.Get("RankingList_NoInRank"));
                }
                else
                {
                    UIControlUtil.SetLabelText(newItem, "Tower", Localization.Get("Rank_TowerLevel") + " " + resultTowerLevel.value.ToString());
                }
                if (resultScore == null)
                {
                    UIControlUtil.SetLabelText(newItem, "Compete", Localization.Get("RankingList_NoInRank"));
                }
                else
                {
                    UIControlUtil.SetLabelText(newItem, "Compete", Localization.Get("ArenaPanel_ArenaScore") + " " + resultScore.value.ToString());
                }
                // The entry value is the level, shown as "Lv" followed by the number, for example
                // Lv30.
                UIControlUtil.SetLabelText(newItem, "Level", "Lv" + m_MyRankListData[i].value.ToString());
                UIControlUtil.SetLabelText(newItem, "Name", m_MyRankListData[i].name_str);

                UISprite iconRank = CoreUtility.findGameObjectComponent<UISprite>(newItem, "RankIcon");
                // Positions 1 to 3 get sprites rank_01 to rank_03 and no number. From position 4
                // on every row uses rank_04 and prints its position, so i = 10 reads 11.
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
                    // Unlike the guild tables, the portrait comes from RankListPanel.SpriteHead0
                    // indexed by the entry's icon value.
                    icon.spriteName = RankListPanel.SpriteHead0[m_MyRankListData[i].icon];
                }
                UISprite bg = CoreUtility.findGameObjectComponent<UISprite>(newItem, "Bg");
                if (null != bg)
                {
                    // Only the top row gets the F5C901 tint, and all others get C9C9C9.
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
                    // The player id is narrowed to int and stored on the row's NGUIX_UIUserData.
                    data.IntValue = (int)m_MyRankListData[i].id;
                }
            }
        }
        // Layout runs once all rows are filled, so table spacing and scroll bounds cover every
        // row.
        UIControlUtil.RepositionTable(m_ParentObj);
        UIControlUtil.RepositionUIScrollView(m_PanelObj);

        if (m_PlayerRankData != null)
        {
            // A rank is shown only when player data exists and the rank is above zero. Otherwise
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
            // Restyles the first sprite and label under the button owned by the passed-in cache to
            // button_01 and white.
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
    /// Pools the rows and then hides the panel. The live list is already empty, so a following
    /// OnDisable moves nothing.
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
    /// Rows on screen, in table order. m_DeadRank holds hidden rows for reuse, and a row is in only
    /// one list at a time.
    /// </summary>
    private List<GameObject> m_AliveRank = new List<GameObject>();
    private List<GameObject> m_DeadRank = new List<GameObject>();
}
