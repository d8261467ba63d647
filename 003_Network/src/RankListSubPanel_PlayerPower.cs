/*
 * Fills a scrollable leaderboard from a list of combat-power entries, one row per entry, and then
 * shows the viewer's own rank. SetMyRankData only stores the list and the player's record;
 * ShowRankPanel draws from them later, so SetMyRankData must come first. Rows are pooled between
 * m_AliveRank and m_DeadRank: ShowRankPanel reuses hidden rows before cloning the RankGrid
 * template, and CloseRankPanel or OnDisable hides the rows and returns them. Each row's power
 * comes from the list entry itself, while tower level, arena score and level come from
 * RankListPanel's lookup by player id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankListSubPanel_PlayerPower : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();

        m_ParentObj = CoreUtility.findGameObjectX(gameObject, "Panel.Table");
        m_GridObj = CoreUtility.findGameObjectX(gameObject, "RankGrid");
        m_PanelObj = CoreUtility.findGameObject(gameObject, "Panel");
        // The template is hidden so it never shows as a row, and each clone is activated in
        // ShowRankPanel.
        m_GridObj.SetActive(false);
    }

    public void SetMyRankData(List<RankingCache> rankData, MyRankingCache myData)
    {
        // Both values are stored by reference and read only when ShowRankPanel runs.
        m_MyRankListData = rankData;
        m_PlayerRankData = myData;
    }

    public override void OnDisable()
    {
        // Rows are hidden and moved to the pool instead of being destroyed, so the next showing
        // reuses them.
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
        // Returning when the panel is already visible stops a second call from adding a second set
        // of rows.
        if (gameObject.activeInHierarchy)
            return;

        // Without a list there is nothing to draw, and the panel stays hidden.
        if (null == m_MyRankListData)
            return;

        gameObject.SetActive(true);

        for (int i = 0, count = m_MyRankListData.Count; i < count; i++)
        {
            GameObject rankObjet = null;
            // Rows are taken from the front of the pool before anything is cloned, so the number
            // of rows ever made equals the longest list shown.
            if (m_DeadRank.Count > 0)
            {
                rankObjet = m_DeadRank[0];
                m_DeadRank.RemoveAt(0);
            }
            else
            {
                rankObjet = NGUITools.AddChild(m_ParentObj, m_GridObj);
            }

            if (null != rankObjet)
            {
                m_AliveRank.Add(rankObjet);
                rankObjet.SetActive(true);

                RankingCache _rankData = null;
                RankingCache _rankTower = null;
                RankingCache _rankPower = null;
                RankingCache _rankCompete = null;
                // Fetches the player's other rankings by id. A null result means the player is not
                // in that ranking, and the label shows the not-ranked text.
                RankListPanel.Me.GetPersionalRankData(m_MyRankListData[i].id, out _rankData, out _rankPower, out _rankCompete, out _rankTower);
                // Combat power is read straight from the list entry, since the list is already
                // sorted on it.
                UIControlUtil.SetLabelText(rankObjet, "Power", Localization.Get("Text_CombatPower") + " " + m_MyRankListData[i].value.ToString());
                if(_rankTower == null)
                    UIControlUtil.SetLabelText(rankObjet, "Tower", Localization.Get("RankingList_NoInRank"));
                else
                    UIControlUtil.SetLabelText(rankObjet, "Tower", Localization.Get("Rank_TowerLevel") + " " + _rankTower.value.ToString());
                if (_rankCompete == null)
                    UIControlUtil.SetLabelText(rankObjet, "Compete", Localization.Get("RankingList_NoInRank"));
                else
                    UIControlUtil.SetLabelText(rankObjet, "Compete", Localization.Get("ArenaPanel_ArenaScore") + " " + _rankCompete.value.ToString());
                if (_rankData == null)
                    UIControlUtil.SetLabelText(rankObjet, "Level", Localization.Get("RankingList_NoInRank"));
                else
                    UIControlUtil.SetLabelText(rankObjet, "Level", "Lv" + _rankData.value.ToString());
                UIControlUtil.SetLabelText(rankObjet, "Name", m_MyRankListData[i].name_str);

                UISprite _rankSprite = CoreUtility.findGameObjectComponent<UISprite>(rankObjet, "RankIcon");
                // Places 1 to 3 use the sprites rank_01 to rank_03 with an empty label. From place
                // 4 on, rank_04 is used and the label shows the number, so i = 4 shows "5".
                int _spriteIndex = Math.Min(i + 1, 4);
                if (null != _rankSprite)
                {
                    _rankSprite.spriteName = "rank_0" + _spriteIndex.ToString();
                    _rankSprite.MakePixelPerfect();
                }

                UILabel _rankLabel = CoreUtility.findGameObjectComponent<UILabel>(rankObjet, "RankLabel");
                if (null != _rankLabel)
                {
                    _rankLabel.text = _spriteIndex > 3 ? (i + 1).ToString() : "";
                }

                UISprite _playerHead = CoreUtility.findGameObjectComponent<UISprite>(rankObjet, "Icon");
                if (null != _playerHead)
                {
                    // The entry's icon value indexes RankListPanel.SpriteHead0 to pick the
                    // portrait.
                    _playerHead.spriteName = RankListPanel.SpriteHead0[m_MyRankListData[i].icon];
                }

                UISprite _rankBg = CoreUtility.findGameObjectComponent<UISprite>(rankObjet, "Bg");
                if (null != _rankBg)
                {
                    // The first row is gold and all others grey; a reused row is recoloured either
                    // way.
                    if (i == 0)
                    {
                        _rankBg.color = NGUIText.ParseColor("[F5C901]", 1);
                    }
                    else
                    {
                        _rankBg.color = NGUIText.ParseColor("[C9C9C9]", 1);
                    }
                }

                NGUIX_UIUserData _userData = rankObjet.GetComponent<NGUIX_UIUserData>();
                if (null != _userData)
                {
                    // The row keeps the player's id, cast to int.
                    _userData.IntValue = (int)m_MyRankListData[i].id;
                }
            }
        }

        // Layout runs once, after every row is in place.
        UIControlUtil.RepositionTable(m_ParentObj);
        UIControlUtil.RepositionUIScrollView(m_PanelObj);

        //计算玩家排名
        if (m_PlayerRankData != null)
        {
            // A record that is missing or has a rank of 0 shows the NotHas text.
            if (m_PlayerRankData.myData != null && m_PlayerRankData.rank > 0)
                UIControlUtil.SetLabelText(gameObject, "MyRank", m_PlayerRankData.rank.ToString());
            else
                UIControlUtil.SetLabelText(gameObject, "MyRank", Localization.Get("NotHas"));

            if (null != m_PlayerRankData.dataObj)
            {
                m_PlayerRankData.dataObj.SetActive(true);
            }
            if (null != m_PlayerRankData.buttonObj)
            {
                // Only the first child sprite and first child label of the button are changed.
                UISprite _rankUp = m_PlayerRankData.buttonObj.GetComponentInChildren<UISprite>();
                if (null != _rankUp)
                {
                    _rankUp.spriteName = "button_01";
                }
                UILabel _rankUpText = m_PlayerRankData.buttonObj.GetComponentInChildren<UILabel>();
                if (null != _rankUpText)
                {
                    _rankUpText.color = NGUIText.ParseColor("[FFFFFF]");
                }
            }
        }
    }

    public void CloseRankPanel()
    {
        for (int i = 0, count = m_AliveRank.Count; i < count; i++)
        {
            m_AliveRank[i].SetActive(false);
        }
        // The rows move to the pool before the panel is hidden, so the OnDisable this raises finds
        // m_AliveRank empty and adds nothing twice.
        m_DeadRank.AddRange(m_AliveRank);
        m_AliveRank.Clear();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shown rows and pooled rows; every row made is in exactly one of them.
    /// </summary>
    private List<GameObject> m_AliveRank = new List<GameObject>();
    private List<GameObject> m_DeadRank = new List<GameObject>();

    private GameObject m_ParentObj;
    private GameObject m_PanelObj;
    private GameObject m_GridObj;
    /// <summary>
    /// The entry at index i becomes place i + 1.
    /// </summary>
    private List<RankingCache> m_MyRankListData;
    private MyRankingCache m_PlayerRankData;
}
