/*
 * Panel where dragon skill books are fed to a dragon skill, either a skill on a dragon soul or a
 * skill book item. An UpdateDragonSoulSkill overload records the target and mode, then calls
 * ShowPanel. ShowPanel fills the skill info and rebuilds the grid of candidate books from the
 * common bag. Up to MaxAddItemNum chosen books are kept in m_SelectedItems, and SelectMaterialsEnd
 * redraws the slots and experience percent from them. The confirm button sends a command picked by
 * m_OperaSubType, and the matching reply handler reloads the target, which clears the selection,
 * before playing the result effect.
 */
using Network;
using System.Collections.Generic;
using UnityEngine;

public class OperateDragonSkillPanel : PanelBase
{
    /// <summary>
    /// Chooses the target, the command sent and the reply handler that reacts. With None, the
    /// confirm button sends nothing and both replies are ignored.
    /// </summary>
    public enum OperaSubType
    {
        OperaSubType_None = 0,
        OperaSubType_DragonSkill = 1,
        OperaSubType_DragonSkillItem = 2
    }

    /// <summary>
    /// Set in the constructor, so it holds the most recently constructed panel.
    /// </summary>
    public static OperateDragonSkillPanel Me;

    /// <summary>
    /// Number of material slots, PackageBagGrid_0 to PackageBagGrid_4, and the cap on selected
    /// books.
    /// </summary>
    public const uint MaxAddItemNum = 5;

    OperaSubType m_OperaSubType;
    ushort m_CurDragonSoulId = 0;
    int m_CurSoulSkillType = 0;
    /// <summary>
    /// ItemThisID of the book being upgraded in item mode; it is 0 in soul mode. SetItemListPanel
    /// keeps this book out of the candidate list.
    /// </summary>
    uint m_CurSkillItemId = 0;

    SkillEntry m_CurRealSkill;

    DragonSkill m_CurDsSkill = null;

    GameObject m_SkillInfo;
    GameObject m_SelectSkillPanelObj;
    GameObject m_BagGridObj;
    GameObject m_SoulSkillParentObj;

    /// <summary>
    /// Candidate book ids shown in the grid, sorted by ItemBaseID. OnAutoSelectClick picks from
    /// them in this order.
    /// </summary>
    List<uint> m_CurSoulSkillItems = new List<uint>();
    List<uint> m_SelectedItems = new List<uint>();
    GameObject m_SelectedItemsObj;//已选择的融魂石

    /// <summary>
    /// Maps ItemThisID to its grid object so a click can toggle that grid's selection mark. It is
    /// rebuilt with the grid.
    /// </summary>
    Dictionary<uint, GameObject> ItemGrids = new Dictionary<uint, GameObject>();

    //特效相关
    GameObject m_OperateResultEffect;
    GameObject m_UpQualityEffectRoot;
    GameObject m_UpQualityEffectBaoDian;
    GameObject m_SucceedTextEffectTopLeft;
    GameObject m_FailedTextEffectTopLeft;


    public OperateDragonSkillPanel()
    {
        OperateDragonSkillPanel.Me = this;
    }

    protected override void OnPanelAttach()
    {
        // Every UIItemGridAgent, inactive ones included, gets a UIItemGrid copied from it before
        // the base attach runs.
        var agents = this.gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var agent in agents)
        {
            var grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
            if (grid)
            {
                grid.CopyFromAgent();
            }
        }
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        base.OnPanelAttach();

        m_SkillInfo = CoreUtility.findGameObject(gameObject, "SkillInfo");

        m_BagGridObj = CoreUtility.findGameObject(gameObject, "template_PackageBagGrid");
        m_BagGridObj.SetActive(false);

        m_SelectSkillPanelObj = CoreUtility.findGameObject(gameObject, "SelectSkillPanel");
        m_SoulSkillParentObj = CoreUtility.findGameObject(m_SelectSkillPanelObj, "PackageBagContent");

        m_SelectedItemsObj = CoreUtility.findGameObject(gameObject, "SelectItmes");

        m_OperateResultEffect = CoreUtility.findGameObject(gameObject, "OperateResultEffect");
        m_UpQualityEffectBaoDian = CoreUtility.findGameObject(m_OperateResultEffect, "UpQualityEffectBaoDian");
        m_UpQualityEffectRoot = CoreUtility.findGameObject(m_OperateResultEffect, "UpQualityEffectRoot");
        m_SucceedTextEffectTopLeft = CoreUtility.findGameObject(m_OperateResultEffect, "SucceedTextEffectTopLeft");
        m_FailedTextEffectTopLeft = CoreUtility.findGameObject(m_OperateResultEffect, "FailedTextEffectTopLeft");
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if (null == gameObject)
        {
            return;
        }

        // ResetPanelData reads m_CurRealSkill and m_CurDsSkill, so an UpdateDragonSoulSkill
        // overload must have set them first.
        ResetPanelData();
        SetItemListPanel();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // An effect left over from an earlier result is hidden whenever the panel is enabled
        // again.
        HideResultEffectRoot();
    }

    /// <summary>
    /// Resets only the selection, mode, item id and candidate grid. The soul id and skill fields
    /// stay until the next UpdateDragonSoulSkill.
    /// </summary>
    void Clear()
    {
        m_CurSkillItemId = 0;
        m_OperaSubType = OperaSubType.OperaSubType_None;

        m_CurSoulSkillItems.Clear();
        m_SelectedItems.Clear();

        CoreUtility.DestroyAllChildrenImmediate(m_SoulSkillParentObj);
    }

    public override void ClosePanel()
    {
        Clear();
        base.ClosePanel();
    }

    public void UpdateDragonSoulSkill(DragonSoulData soul, int type)
    {
        Clear();

        m_CurDragonSoulId = soul.this_id;
        m_CurSoulSkillType = type;
        m_OperaSubType = OperaSubType.OperaSubType_DragonSkill;
        // Big reads translate_skill, End reads end_translate_skill and Weapen reads big_skill. Any
        // other value leaves the previous skill fields in place.
        switch (type)
        {
            case (int)EntityDefine.DragonSkillType.DragonSkillType_Big:
                m_CurDsSkill = RCD.DragonSkill(soul.translate_skill.id, soul.translate_skill.level);
                m_CurRealSkill = RCD.SkillEntry(soul.RealTranslateSkill.hash_key);
                break;
            case (int)EntityDefine.DragonSkillType.DragonSkillType_End:
                m_CurDsSkill = RCD.DragonSkill(soul.end_translate_skill.id, soul.end_translate_skill.level);
                m_CurRealSkill = RCD.SkillEntry(soul.RealEndTranslateSkill.hash_key);
                break;
            case (int)EntityDefine.DragonSkillType.DragonSkillType_Weapen:
                m_CurDsSkill = RCD.DragonSkill(soul.big_skill.id, soul.big_skill.level);
                m_CurRealSkill = RCD.SkillEntry(soul.RealBigSkill.hash_key);
                break;
        }

        ShowPanel();
    }

    public void UpdateDragonSoulSkill(ClientItemData data)
    {
        Clear();

        var book = RCD.DragonSkillBook(data.ItemBaseID);
        m_CurSkillItemId = data.ItemThisID;
        // The book's Type is stored as the skill type and also indexes m_CurDsSkill to get the
        // skill id at the book's level.
        m_CurSoulSkillType = book.Type;
        m_OperaSubType = OperaSubType.OperaSubType_DragonSkillItem;
        m_CurDsSkill = RCD.DragonSkill((ushort)book.DragonSkill, (ushort)book.level);
        m_CurRealSkill = RCD.SkillEntry(m_CurDsSkill[(ushort)m_CurSoulSkillType], (ushort)book.level);
        ShowPanel();
    }

    private void ResetPanelData()
    {
        CoreUtility.findGameObjectComponent<UILabel>(m_SkillInfo, "SkillDescrDesLab").text = m_CurRealSkill.Saying;
        CoreUtility.findGameObjectComponent<UILabel>(m_SkillInfo, "SkillNameDesLab").text = "Lv" + m_CurRealSkill.Level + m_CurRealSkill.Name;
        CoreUtility.findGameObjectComponent<UISprite>(m_SkillInfo, "DsSkillIcon").spriteName = m_CurDsSkill.Image;

        // The next level is looked up by id and Level+1. No entry means the skill is already at
        // its top level, and the max-level text is shown instead.
        var next_skill = RCD.SkillEntry(m_CurRealSkill.id, (ushort)(m_CurRealSkill.Level + 1));
        if (next_skill != null)
        {
            CoreUtility.findGameObjectComponent<UILabel>(m_SkillInfo, "NextSkillNameDesLab").text = "Lv" + next_skill.Level + next_skill.Name;
            CoreUtility.findGameObjectComponent<UILabel>(m_SkillInfo, "SkillDescrDesLabNext").text = next_skill.Saying;
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(m_SkillInfo, "NextSkillNameDesLab").text = Localization.Get("DragonSkill_MaxLevel");
            CoreUtility.findGameObjectComponent<UILabel>(m_SkillInfo, "SkillDescrDesLabNext").text = "";
        }

        SelectMaterialsEnd();
    }
    void OnSureButtonClick()
    {
        // Nothing is sent with an empty selection, and in mode None neither branch matches.
        if (m_SelectedItems.Count <= 0)
        {
            return;
        }

        if (OperaSubType.OperaSubType_DragonSkill == m_OperaSubType)
        {
            var cmd = new DragonBookOnDragonEatBook();
            cmd.dragon_soul_this_id = m_CurDragonSoulId;
            cmd.skill_type = (uint)m_CurSoulSkillType;
            cmd.num = (uint)m_SelectedItems.Count;
            cmd.other_book_this_id = m_SelectedItems.ToArray();

            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_BOOK_ON_DRAGON_EAT_BOOK_CLIENTCMD_C, cmd);
        }
        else if (OperaSubType.OperaSubType_DragonSkillItem == m_OperaSubType)
        {
            var cmd = new DragonBookEatBook();
            cmd.book_this_id = m_CurSkillItemId;
            cmd.num = (uint)m_SelectedItems.Count;
            cmd.other_book_this_id = m_SelectedItems.ToArray();

            Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, dragon_soul_command.DRAGON_BOOK_EAT_BOOK_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// Reply to the item-mode command. The panel is rebuilt for the book, then the effect plays,
    /// counting as success when new_book_this_id is nonzero.
    /// </summary>
    public void OnRetDragonBookEatBook(ref RetDragonBookEatBook cmd)
    {
        if (OperaSubType.OperaSubType_DragonSkillItem != m_OperaSubType)
        {
            return;
        }

        // If book_this_id no longer finds an item, the panel switches to the item with
        // new_book_this_id.
        var item = TSingleton<ItemManager>.Me.GetItem(cmd.book_this_id);
        if (item == null)
        {
            item = TSingleton<ItemManager>.Me.GetItem(cmd.new_book_this_id);
        }

        UpdateDragonSoulSkill(item);
        PlayResultEffect(0 != cmd.new_book_this_id);
    }

    public void OnRetDragonBookOnDragonEatBook(ref RetDragonBookOnDragonEatBook cmd)
    {
        if (OperaSubType.OperaSubType_DragonSkill != m_OperaSubType)
        {
            return;
        }

        // A reply for a different soul is ignored so it does not replace the one on screen.
        if (m_CurDragonSoulId != cmd.dragon_soul_this_id)
        {
            return;
        }

        DragonSoulData soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurDragonSoulId);
        // Reloading runs Clear, so selected books are dropped and the grid is rebuilt from the
        // current bag.
        UpdateDragonSoulSkill(soul, (int)m_CurSoulSkillType);
        PlayResultEffect(0 != cmd.new_dragon_skill_book_this_id);
    }


    void OnSelectMaterialClick(GameObject obj)
    {
        UIItemGrid gridcom = obj.GetComponent<UIItemGrid>();
        // A click on a filled slot removes that book; a click on an empty slot opens the book list
        // instead.
        if (gridcom.GridItemId != 0)
        {
            m_SelectedItems.Remove(gridcom.GridItemId);
            SelectMaterialsEnd();
            return;
        }
        m_SelectSkillPanelObj.SetActive(true);
        SetItemListPanel();
    }

    void OnCloseSkillPackagePanel()
    {
        m_SelectSkillPanelObj.SetActive(false);
        // Grid clicks change only m_SelectedItems, so the slots are redrawn here when the list
        // closes.
        SelectMaterialsEnd();
    }

    void SelectMaterialsEnd()
    {
        for (int i = 0; i < OperateDragonSkillPanel.MaxAddItemNum; i++)
        {
            var gridcom = CoreUtility.findGameObjectComponent<UIItemGrid>(m_SelectedItemsObj, "PackageBagGrid_" + i);
            if (i < m_SelectedItems.Count)
            {
                var item = TSingleton<ItemManager>.Me.GetItem(m_SelectedItems[i]);
                gridcom.SetGridItem(item);
            }
            else
            {
                gridcom.Clean();
                UIControlUtil.SetSprite(gridcom.gameObject, "Icon", "CommonUI_7_Atlas", "add_01");
            }
        }

        DragonSkillBook curBook = null;
        uint need_exp = 0;

        uint exp = 0;

        // need_exp and the cost row come from the book table entry matching the current skill's id
        // and level. The loop does not stop early, so the last match wins.
        for (int i = 0, count = RCD.m_DragonSkillBook.Count; i < count; ++i)
        {
            if (m_CurDsSkill.id == RCD.m_DragonSkillBook[i].DragonSkill
                && m_CurDsSkill.Level == RCD.m_DragonSkillBook[i].level)
            {
                need_exp = RCD.m_DragonSkillBook[i].NeedExp;
                curBook = RCD.m_DragonSkillBook[i];
            }
        }
        for (int i = 0, count = m_SelectedItems.Count; i < count; ++i)
        {
            ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_SelectedItems[i]);
            if (item != null)
            {
                DragonSkillBook book = RCD.DragonSkillBook(item.ItemBaseID);
                if (book != null)
                {
                    exp += book.Exp;
                }
            }
        }

        // Integer percent capped at 100. For example, exp 30 against need_exp 80 gives 3000/80 =
        // 37%, and exp 200 gives 100%. With no matching row the result is 0%.
        uint percent = 0;
        if (need_exp == 0)
        {
            percent = 0;
        }
        else
        {
            percent = exp * 100 / need_exp;
            if (percent > 100)
            {
                percent = 100;
            }
        }

        UIControlUtil.SetLabelText(gameObject, "Percent", percent.ToString() + "%");
        if (curBook != null)
        {
            // Without a matching row, CostMoney keeps its previous text.
            UIControlUtil.SetLabelText(gameObject, "CostMoney", curBook.NeedMoney.ToString());
        }
    }

    int ItemCompare(uint item1_id, uint item2_id)
    {
        ClientItemData item1 = TSingleton<ItemManager>.Me.GetItem(item1_id);
        ClientItemData item2 = TSingleton<ItemManager>.Me.GetItem(item2_id);
        // Orders candidates by ItemBaseID ascending; both ids must resolve to items.
        return item1.ItemBaseID.CompareTo(item2.ItemBaseID);
    }

    void SetItemListPanel()
    {
        // Only DragonSkillBook1 items from the common package are listed, and the book being
        // upgraded is left out.
        m_CurSoulSkillItems.Clear();
        var result = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        foreach (var key in result.Keys)
        {
            if (ItemSubType.ItemSubType_DragonSkillBook1 == result[key].GetItemSubType())
            {
                if (m_CurSkillItemId != key)
                {
                    m_CurSoulSkillItems.Add(key);
                }
            }
        }

        CoreUtility.DestroyAllChildrenImmediate(m_SoulSkillParentObj);
        ItemGrids.Clear();
        m_CurSoulSkillItems.Sort(ItemCompare);
        GameObject add = null;
        for (int i = 0; i < m_CurSoulSkillItems.Count; i++)
        {
            add = NGUITools.AddChild(m_SoulSkillParentObj, m_BagGridObj);
            add.SetActive(true);
            ClientItemData item_data = TSingleton<ItemManager>.Me.GetItem(m_CurSoulSkillItems[i]);
            add.GetComponent<UIItemGrid>().SetGridItem(item_data);
            add.GetComponent<UIItemGrid>().ClickCallBack = ItemGridClicked;
            ItemGrids.Add(item_data.ItemThisID, add);

            // Books already selected get their mark back after the rebuild.
            if (m_SelectedItems.Contains(item_data.ItemThisID))
            {
                add.GetComponent<UIItemGrid>().SetItemSelected(true);
            }

        }
        // The table is laid out and the scroll view reset only after all children exist.
        m_SoulSkillParentObj.GetComponent<UITable>().Reposition();

        UIScrollView scrollView = m_SoulSkillParentObj.GetComponentInParent<UIScrollView>();
        if (null != scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    public void UpdateCurrDragonSoul()
    {
        // Refreshes only while visible and in soul mode. Through Clear, this also drops the
        // current selection.
        if (!visible)
        {
            return;
        }

        if (OperaSubType.OperaSubType_DragonSkill != m_OperaSubType)
        {
            return;
        }

        var soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurDragonSoulId);
        UpdateDragonSoulSkill(soul, (int)m_CurSoulSkillType);
    }

    void ItemGridClicked(ClientItemData item)
    {
        // Clicking a selected book unselects it. A new pick is refused once MaxAddItemNum books
        // are chosen. The slots are not redrawn until the list is closed.
        if (ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().IsItemSelected)
        {
            ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().SetItemSelected(false);
            m_SelectedItems.Remove(item.ItemThisID);
            return;
        }

        if (m_SelectedItems.Count >= OperateDragonSkillPanel.MaxAddItemNum)
        {
            return;
        }

        ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().SetItemSelected(true);
        m_SelectedItems.Add(item.ItemThisID);
    }

    void OnAutoSelectClick()
    {
        if (m_SelectedItems.Count >= OperateDragonSkillPanel.MaxAddItemNum)
        {
            return;
        }

        // Books are added in sorted candidate order until CheckMaterialFull reports enough exp or
        // the slots are full. The check runs before each add, so the last book may overshoot. If
        // no table row matches, need_exp is 0 and nothing is added.
        for (int i = 0, count = m_CurSoulSkillItems.Count; i < count; ++i)
        {
            if (CheckMaterialFull())
            {
                break;
            }

            if (!m_SelectedItems.Contains(m_CurSoulSkillItems[i]))
            {
                m_SelectedItems.Add(m_CurSoulSkillItems[i]);
                if (m_SelectedItems.Count >= OperateDragonSkillPanel.MaxAddItemNum)
                {
                    break;
                }
            }
        }
        SelectMaterialsEnd();
    }

    /// <summary>
    /// Repeats the exp sum and need_exp lookup of SelectMaterialsEnd. Returns true once the
    /// selected books' exp reaches the requirement.
    /// </summary>
    bool CheckMaterialFull()
    {
        uint need_exp = 0;
        uint exp = 0;
        for (int i = 0, count = RCD.m_DragonSkillBook.Count; i < count; ++i)
        {
            if (m_CurDsSkill.id == RCD.m_DragonSkillBook[i].DragonSkill
                && m_CurDsSkill.Level == RCD.m_DragonSkillBook[i].level)
            {
                need_exp = RCD.m_DragonSkillBook[i].NeedExp;
            }
        }
        for (int i = 0, count = m_SelectedItems.Count; i < count; ++i)
        {
            ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_SelectedItems[i]);
            if (item != null)
            {
                DragonSkillBook book = RCD.DragonSkillBook(item.ItemBaseID);
                if (book != null)
                {
                    exp += book.Exp;
                }
            }
        }
        return exp >= need_exp;
    }

    //融魂特效相关
    private void PlayResultEffect(bool succeed)
    {
        // Timeline in seconds: at 0 the up-quality effect plays. At 1 it hides and the BaoDian
        // effect plays until 2. At 1.5 the success or failure text plays until 3.5. At 4
        // everything is hidden.
        m_OperateResultEffect.SetActive(true);
        UIControlUtil.PlaySpriteAnimationAndTweener(m_UpQualityEffectRoot);

        UtilGlobalTimer._AddOnceTimer(1.0f, HideUpQualityEffectRoot, true);
        UtilGlobalTimer._AddOnceTimer(1.0f, delegate
        {
            UIControlUtil.PlaySpriteAnimationAndTweener(m_UpQualityEffectBaoDian);
            UtilGlobalTimer._AddOnceTimer(1.0f, HideUpQualityEffectBaoDian, true);
        }, false);

        if (succeed)
        {
            float waitingTime_S = 1.5f;
            UtilGlobalTimer._AddOnceTimer(waitingTime_S, delegate
            {
                UIControlUtil.PlaySpriteAnimationAndTweener(m_SucceedTextEffectTopLeft);
                UtilGlobalTimer._AddOnceTimer(2.0f, HideSucceedTextEffectTopLeft, true);
            }, false);
        }
        else
        {
            float waitingTime_F = 1.5f;
            UtilGlobalTimer._AddOnceTimer(waitingTime_F, delegate
            {
                UIControlUtil.PlaySpriteAnimationAndTweener(m_FailedTextEffectTopLeft);
                UtilGlobalTimer._AddOnceTimer(2.0f, HideFailedTextEffectTopLeft, true);
            }, false);

        }

        UtilGlobalTimer._AddOnceTimer(4.0f, HideResultEffectRoot, true);
    }

    void HideResultEffectRoot()
    {
        // Resets the root and every child effect to hidden, so the next result starts from a
        // hidden state.
        m_OperateResultEffect.SetActive(false);
        HideUpQualityEffectRoot();
        HideUpQualityEffectBaoDian();
        HideSucceedTextEffectTopLeft();
        HideFailedTextEffectTopLeft();
    }

    void HideUpQualityEffectRoot()
    {
        m_UpQualityEffectRoot.SetActive(false);
    }

    void HideUpQualityEffectBaoDian()
    {
        m_UpQualityEffectBaoDian.SetActive(false);
    }

    void HideSucceedTextEffectTopLeft()
    {
        m_SucceedTextEffectTopLeft.SetActive(false);
    }

    void HideFailedTextEffectTopLeft()
    {
        m_FailedTextEffectTopLeft.SetActive(false);
    }
}
