/*
 * Builds and updates the rows of a skill list. CreateSkillBag instantiates a template child for
 * each skill, attaches a SkillGrid, fills it through SetSkillInfo and indexes it by skill id.
 * Later calls refresh each grid's shortcut label and selection highlight. A SkillGrid reads the
 * skill tables for its icon, name and level and checks whether the player has learned the skill.
 * It shows the equip button only when the skill is selected, learned and not already on a
 * shortcut.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameLogic;

public class SkillGrid : UnityEngine.MonoBehaviour
{
    public UISprite icon;
    ushort          m_SkillId;
    ushort          m_SkillLev;
    uint            m_LearnLev;

    bool    m_Learned;
    bool    m_InShortCut;

    public void Awake()
    {
        icon = CoreUtility.findGameObjectComponent<UISprite>(this.gameObject, "icon");
    }

    public ushort SkillId { get { return m_SkillId; } }

    public delegate void ClickCallback(SkillGrid grid);
    public ClickCallback onClickCallback;

    public void Clean()
    {
        this.icon.enabled = false;
    }

    public void SetIconImage(IconSource data)
    {
        if (data == null || null == icon)
        {
            return;
        }

        if (data != null)
        {
            UIAtlas atlas = PanelManager.GetAtlas(data.Imageset);
            if (null != atlas)
            {
                this.icon.atlas = atlas;
            }
            else
            {
                this.icon.enabled = false;
                return;
            }
            this.icon.spriteName = data.Image;
            {
                this.icon.enabled = true;
            }
        }
        else
        {
            this.icon.enabled = false;
        }
    }

    int skillPower(int lev)
    {
        // Gives the combo power percentage shown in the row; for example, level 3 gives 7 + 3*2 =
        // 13.
        return 7 + lev * 2;
    }

    public void SetSkillInfo(HashKey skill, uint learn_lev)
    {
        m_SkillId = skill.id;
        m_SkillLev = skill.level;
        m_LearnLev = learn_lev;

        this.SetIconImage(RCD.SkillIconSouce(m_SkillId));

        // A skill counts as learned when the player's skill component returns data for its id.
        // Unlearned skills show the required learn level instead.
        m_Learned = null != MainPlayerSkillComponent.GetSkillData(m_SkillId);

        SkillEntry entry = RCD.SkillEntry(m_SkillId, m_SkillLev);
        // With no table entry, the name shows an error marker and the other labels are blanked,
        // leaving the equip button and learn level as they were.
        if (entry == null)
        {
            UIControlUtil.SetLabelText(gameObject, "skillName", "[ERROR]");
            UIControlUtil.SetLabelText(gameObject, "skillLevel", "");
            UIControlUtil.SetLabelText(gameObject, "skillRange", "");
            return;
        }

        UIControlUtil.SetLabelText(gameObject, "skillName", entry.Name);
        UIControlUtil.SetLabelText(gameObject, "skillLevel", "LV." + m_SkillLev);
        UIControlUtil.SetLabelText(gameObject, "skillRange", Localization.Get("Text_SkillComboPower") + skillPower(m_SkillLev) + "%");
        
        
        // Hidden on every refresh; only SetSelectState shows it again.
        CoreUtility.findGameObject(gameObject, "EquipSkillButton").SetActive(false);

        GameObject learnLevelGO = CoreUtility.findGameObject(gameObject, "LearnLevel");
        learnLevelGO.SetActive(!m_Learned);
        learnLevelGO.GetComponent<UILabel>().text = m_LearnLev + Localization.Get("Text_SkillLearn");
    }

    void OnClick()
    {
        if (onClickCallback != null)
        {
            onClickCallback(this);
        }
    }

    public void SetShortCutState(ushort index)
    {
        MainPlayerSkillComponent skillCom = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
        GameObject shortCut = CoreUtility.findGameObject(this.gameObject, "Right_Anchor");
        UILabel   label = CoreUtility.findGameObject(shortCut, "Label").GetComponent<UILabel>();
        // Index 0 means no shortcut slot, so the slot badge is hidden. Index 2, for example, shows
        // the localised slot text followed by 2.
        m_InShortCut = index != 0;
        shortCut.SetActive(m_InShortCut);
        if (m_InShortCut)
        {
            label.text = Localization.Get("Skill_SkillSlot") + index;
        }
    }

    public void SetSelectState(bool bSelect)
    {
        UISprite spr = CoreUtility.findGameObjectComponent<UISprite>(this.gameObject, "SkillBackground");
        if (null != spr)
        {
            spr.spriteName = bSelect ? "tag_02" : "tag_01";
        }
        // Depends on m_Learned from SetSkillInfo and m_InShortCut from SetShortCutState, so both
        // must run first for the button to show correctly.
        CoreUtility.findGameObject(gameObject, "EquipSkillButton").SetActive(bSelect && m_Learned && !m_InShortCut);
    }
}

class CreateSkillBag : UnityEngine.MonoBehaviour
{
    public GameObject template;

    Dictionary<ushort, SkillGrid> m_SkillGrids = new Dictionary<ushort, SkillGrid>();

    public void DeleteGrids()
    {
        m_SkillGrids.Clear();
        if (this.gameObject != null)
        {
            CoreUtility.DestroyAllChildrenImmediate(this.gameObject);
        }
    }

    public SkillGrid CreateSkillGrids(HashKey skill, uint learnLev)
    {
        GameObject gridObj = NGUITools.AddChild(this.gameObject, this.template);
        gridObj.name = "SkillGrid_" + m_SkillGrids.Count;
        gridObj.SetActive(true);

        SkillGrid grid = gridObj.AddComponent<SkillGrid>();
        grid.SetSkillInfo(skill, learnLev);

        // A repeated skill id replaces the dictionary entry but leaves the earlier child in the
        // hierarchy.
        m_SkillGrids[skill.id] = grid;

        return grid;
    }

    public void RefreshGridShortcutState()
    {
        // Skipped while the bag is hidden, so shortcut labels update only if this is called again
        // once the bag is shown.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        var skillCom = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();

        foreach (Transform child in transform)
        {
            SkillGrid grid = child.GetComponent<SkillGrid>();
            if (null == grid)
            {
                continue;
            }

            ClientSkillData data = skillCom._GetSkillData(grid.SkillId);
            if (data == null)
            {
                grid.SetShortCutState(0);   // none
            }
            else
            {
                // The slot number is the skill's position in the shortcut key array. A skill at
                // position 0 and a skill not in the array both map to 0 and show no badge.
                int index = Array.IndexOf(skillCom.m_SkillShortcutKey, data.SkillId);
                if (index < 0)
                {
                    index = 0;  // none
                }

                grid.SetShortCutState((ushort)index);
            }
        }
    }

    public void SetSelectState(ushort skillId, bool sel)
    {
        SkillGrid grid = null;
        // Unknown ids leave grid null and are ignored.
        m_SkillGrids.TryGetValue(skillId, out grid);
        if (null != grid)
        {
            grid.SetSelectState(sel);
        }
    }
}
