/*
 * A pop-up list of bag and worn equipment that is used in two ways: with a single-select operation
 * type it picks which item to operate on, and with OperateType_SelectMaterial it lets the player
 * mark up to MaterialNumType_Max items as materials. CheckHaveItems builds currentItemList from
 * the category tab and the operation filters, SetItemListPanel turns that list into sorted,
 * clickable grid clones, and ItemGridClicked updates the selection, the tooltip and the experience
 * bar. State set by the Show methods is kept in fields so WantShowPanel can rebuild the list once
 * the panel has loaded. SelectToOperate returns the chosen materials to OperateEquipPanel and
 * closes the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

class SelectPackagePanel : PanelBase
{
    /// <summary>
    /// Set by the constructor to the most recently constructed instance; OperateEquipPanel reaches
    /// this panel through it after checking it for null.
    /// </summary>
    public static SelectPackagePanel Me;
    private GameObject PackageBag;
    private GameObject PackageBagContent;
    private GameObject PackageBagGrid;
    private GameObject TipsPanel;
    private GameObject operateBtn;
    private GameObject Experience;
    public SelectPackagePanel()
    {
        Me = this;
    }
    protected override void OnPanelAttach()
    {
        // IsNeedClearVisiblePanelStack is false so that opening this list leaves the window that
        // opened it on the panel stack.
        IsNeedAdjustPanelDepth = true;
        IsNeedClearVisiblePanelStack = false;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = true;
        base.OnPanelAttach();

        PackageBag = CoreUtility.findGameObject(gameObject, "PackageBag");
        PackageBagContent = CoreUtility.findGameObject(gameObject, "PackageBagContent");
        // PackageBagGrid is the template that SetItemListPanel clones for each entry; its grid is
        // set up here once so every clone carries a configured UIItemGrid.
        PackageBagGrid = CoreUtility.findGameObject(gameObject, "PackageBagGrid");
        UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(PackageBagGrid);
        if (grid)
        {
            grid.CopyFromAgent();
        }

        TipsPanel = CoreUtility.findGameObject(gameObject, "TipsPanel");
        operateBtn = CoreUtility.findGameObject(gameObject, "OperateButton");
        Experience = CoreUtility.findGameObject(gameObject, "Experience");
    }

    protected override void WantShowPanel()
    {
        // Replays the stored request through ShowPanelToSelectMaterial, which checks the items
        // again and builds the list now that gameObject exists.
        List<UInt32> materials = new List<UInt32>(materialsList);
        ShowPanelToSelectMaterial(currentOperate, currentOperateItemId, materials);
    }

    /// <summary>
    /// Candidate item ids for the current tab and operation; it is rebuilt by CheckHaveItems and
    /// sorted in place by SetItemListPanel.
    /// </summary>
    private List<UInt32> currentItemList = new List<UInt32>();
    /// <summary>
    /// Ids the player has marked as materials; it is used only in SelectMaterial mode and is
    /// limited to MaterialNumType_Max entries.
    /// </summary>
    private List<UInt32> materialsList = new List<UInt32>();

    private OperateType currentOperate;
    /// <summary>
    /// The item being operated on; 0 means none is chosen yet, and in single-select modes a click
    /// changes it.
    /// </summary>
    private UInt32 currentOperateItemId;
    // 选择装备的界面类型
    private SelectPanelType currentSelectType = SelectPanelType.SelectPanelType_All;

    // 玩家指定所选的界面以显示
    public void ShowPanelByType(OperateType type, UInt32 itemId)
    {
        // Each call resets the category tab to All and clears the previous material choice.
        currentOperate = type;
        currentSelectType = SelectPanelType.SelectPanelType_All;
        currentOperateItemId = itemId;
        ShowPanel();
        materialsList.Clear();

        if (null == gameObject)
        {
            return;
        }
        CheckHaveItems();
        SetItemListPanel();
    }

    private void ErrorOfMaterialEmpty()
    {
        switch (currentOperate)
        {
            case OperateType.OperateType_SelectMaterial:
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Package_SelectError"));
                break;
            default:
                break;
        }
    }
    // 操作界面指定本界面以选材料
    public void ShowPanelToSelectMaterial(OperateType type, UInt32 operateItemId, List<UInt32> materials)
    {
        currentSelectType = SelectPanelType.SelectPanelType_All;
        currentOperate = type;
        currentOperateItemId = operateItemId;
        materialsList = new List<UInt32>(materials);

        // When nothing qualifies, the panel is never shown; only SelectMaterial mode posts a chat
        // message, and other modes fail without one.
        if (!CheckHaveItems())
        {
            ErrorOfMaterialEmpty();
            return;
        }

        ShowPanel();

        if (null == gameObject)
        {
            return;
        }
        SetItemListPanel();
    }

    // 检查当前背包是否符合要求
    private bool CheckHaveItems()
    {
        currentItemList.Clear();
        // The equip package is combined into the common-package dictionary and the loop reads that
        // result, so worn items are candidates too; the SelectMaterial filter below depends on
        // this to remove them.
        Dictionary<UInt32, ClientItemData> ExtraPackageItems = ItemManager.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        Dictionary<UInt32, ClientItemData> EquipPackageItems = ItemManager.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);

        CollectionTools.DictionaryCheckCombine<UInt32, ClientItemData>(ExtraPackageItems, EquipPackageItems);

        foreach (UInt32 id in ExtraPackageItems.Keys)
        {
            switch (currentSelectType)
            {
                case SelectPanelType.SelectPanelType_All:
                    if (ItemUtil.IsEquipOrWeapon(ExtraPackageItems[id]))
                    {
                        currentItemList.Add(id);
                    }
                    break;
                case SelectPanelType.SelectPanelType_Wepon:
                    // Weapons are every item subtype from Knife through Katana inclusive, so this
                    // test relies on the weapon subtypes being contiguous in ItemSubType.
                    if (ExtraPackageItems[id].GetItemSubType() >= ItemSubType.ItemSubType_Knife
                        && ExtraPackageItems[id].GetItemSubType() <= ItemSubType.ItemSubType_Katana)
                    {
                        currentItemList.Add(id);
                    }
                    break;
                case SelectPanelType.SelectPanelType_Clothes:
                    if (ItemSubType.ItemSubType_Clothes == ExtraPackageItems[id].GetItemSubType())
                    {
                        currentItemList.Add(id);
                    }
                    break;
                case SelectPanelType.SelectPanelType_Ornament:
                    if (ItemSubType.ItemSubType_Ornament == ExtraPackageItems[id].GetItemSubType())
                    {
                        currentItemList.Add(id);
                    }
                    break;
            }
        }
        // The loop walks backwards so RemoveAt does not shift items that are still to be checked;
        // strengthen and any unlisted operation such as DaMo keep every candidate.
        for (int i = currentItemList.Count - 1; i >= 0; i--)
        {
            switch (currentOperate)
            {
                case OperateType.OperateType_Strengthen:
                    break;
                case OperateType.OperateType_UpQuality:
                    // Items already at JinSe quality are dropped for up-quality, and White items
                    // for FuMo, matching OperateEquipPanel.CheckCurrentItemCanOperate.
                    if (ItemManager.Me.GetItem(currentItemList[i]).ClientData.Quality == (uint)ItemColorType.ItemColorType_JinSe)
                    {
                        currentItemList.RemoveAt(i);
                    }
                    break;
                case OperateType.OperateType_FuMo:
                    if (ItemManager.Me.GetItem(currentItemList[i]).ClientData.Quality == (uint)ItemColorType.ItemColorType_White)
                    {
                        currentItemList.RemoveAt(i);
                    }
                    break;
                case OperateType.OperateType_SelectMaterial:
                    // A material can be neither the target item itself nor anything currently
                    // worn.
                    if (currentItemList[i] == currentOperateItemId || ItemManager.Me.GetItem(currentItemList[i]).GetPackageSubType() == PackageSubType.PackageSubType_Equip)
                    {
                        currentItemList.RemoveAt(i);
                    }
                    break;
                default:
                    break;
            }
        }
        return currentItemList.Count > 0;
    }

    // 设置界面
    private void SetItemListPanel()
    {
        // The old clones and the id-to-grid map are cleared together, so ItemGrids holds only the
        // entries shown now.
        CoreUtility.DestroyAllChildrenImmediate(PackageBagContent);
        ItemGrids.Clear();
        currentItemList.Sort(ItemCompare);
        for (int i = 0; i < currentItemList.Count; i++)
        {
            // Each entry is a clone of the template under the content node and is activated
            // explicitly after cloning.
            GameObject item_go = NGUITools.AddChild(PackageBagContent, PackageBagGrid);
            item_go.SetActive(true);
            ClientItemData item = ItemManager.Me.GetItem(currentItemList[i]);
            item_go.GetComponent<UIItemGrid>().SetGridItem(item);
            item_go.GetComponent<UIItemGrid>().ClickCallBack = ItemGridClicked;
            ItemGrids.Add(item.ItemThisID, item_go);
            // Single-select modes highlight only the target item; SelectMaterial mode highlights
            // every id already in materialsList.
            if (currentOperate != OperateType.OperateType_SelectMaterial)
            {
                if (currentOperateItemId == item.ItemThisID)
                {
                    item_go.GetComponent<UIItemGrid>().SetItemSelected(true);
                }
            }
            else
            {
                if (materialsList.Contains(item.ItemThisID))
                {
                    item_go.GetComponent<UIItemGrid>().SetItemSelected(true);
                }
            }
        }
        // The table is repositioned after all children are added, and the scroll view is reset to
        // the top of the new list.
        PackageBagContent.GetComponent<UITable>().Reposition();
        PackageBag.GetComponent<UIScrollView>().ResetPosition();

        if (currentOperate != OperateType.OperateType_SelectMaterial)
        {
            if (currentOperateItemId != 0)
            {
                SetItemTips(ItemManager.Me.GetItem(currentOperateItemId));
            }
            else if (currentItemList.Count > 0)
            {
                // With no target yet, clicking the first entry through code also makes it the
                // target and shows its tooltip.
                ItemGridClicked(ItemManager.Me.GetItem(currentItemList[0]));
            }

        }
        else
        {
            if (currentItemList.Count > 0)
            {
                SetItemTips(ItemManager.Me.GetItem(currentItemList[0]));
            }
            SetMaterialExperience();
        }
        // An empty list hides the tooltip so the previous item's details do not remain on screen.
        if(currentItemList.Count == 0)
        {
            TipsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Maps item id to the grid clone for the current list; an id missing from the current tab has
    /// no entry, so callers check currentItemList before indexing.
    /// </summary>
    private Dictionary<UInt32, GameObject> ItemGrids = new Dictionary<UInt32, GameObject>();

    // 点击一个物品获得物品信息的显示
    private void ItemGridClicked(ClientItemData item)
    {
        if (currentOperate != OperateType.OperateType_SelectMaterial)
        {
            // The previous target may have been filtered out by a tab change, and the Contains
            // check avoids looking up a grid that no longer exists.
            if (currentOperateItemId != 0 && currentItemList.Contains(currentOperateItemId))
            {
                ItemGrids[currentOperateItemId].GetComponent<UIItemGrid>().SetItemSelected(false);
            }
            ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().SetItemSelected(true);
            currentOperateItemId = item.ItemThisID;
        }
        else
        {
            if (ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().IsItemSelected)
            {
                ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().SetItemSelected(false);
                materialsList.Remove(item.ItemThisID);
            }
            else
            {
                // Once the cap is reached, clicks on unselected items are ignored completely, and
                // the tooltip is not updated either.
                if (materialsList.Count >= (int)MaterialNumType.MaterialNumType_Max)
                {
                    return;
                }
                ItemGrids[item.ItemThisID].GetComponent<UIItemGrid>().SetItemSelected(true);
                materialsList.Add(item.ItemThisID);
            }
            SetMaterialExperience();
        }
        // Both modes show the clicked item's tooltip, whether the click selected it or cleared it.
        SetItemTips(item);
    }

    // 提示显示
    private void SetItemTips(ClientItemData item)
    {
        TipsPanel.SetActive(true);

				EntityBaseComponent net = EntityManager.Me.GetPlayerComponent<EntityBaseComponent> ();
				Role role = net.GetValueT<Role> ("Role");
				UInt32 level = net.GetValueT<UInt32> ("Level");

				// Fills the tooltip's fixed fields first: icon, quality-coloured name, step text
				// (the quality's localized string formatted with 1), strengthen level and
				// description.
				GameObject tipsGo = CoreUtility.findGameObject(TipsPanel, "ItemTips");
				// icon
				UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(CoreUtility.findGameObject(tipsGo, "Icon"));
				if (grid)
				{
					grid.CopyFromAgent();
				}
				CoreUtility.findGameObject(tipsGo, "Icon").GetComponent<UIItemGrid>().SetGridItem(item);
				CoreUtility.findGameObject(tipsGo, "ItemName").GetComponent<UILabel>().text = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + item.ClientData.Name;
				string tepName = Localization.Get("ToolTips_Step" + item.ClientData.Quality);
				tepName = string.Format(tepName, 1);
				CoreUtility.findGameObject(tipsGo, "StepLevel").GetComponent<UILabel>().text = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + tepName;
				CoreUtility.findGameObject(tipsGo, "Intensify").GetComponent<UILabel>().text = "Lv" + item.ServerData.StrengLevel;
				CoreUtility.findGameObject(tipsGo, "ItemDesc").GetComponent<UILabel>().text = item.ClientData.Explain;

				// 主属性显示，一直显示，不能隐藏
				if (item.GetItemSubType() >= ItemSubType.ItemSubType_Knife && item.GetItemSubType() <= ItemSubType.ItemSubType_Katana)
				{
					// 攻击力
					UIControlUtil.SetLabelText(tipsGo, "MainProperty1", Localization.Get("Text_AttackPer"));
					UIControlUtil.SetLabelText(tipsGo, "MainProperty1Value", item.ServerData.Attack.ToString());
					UIControlUtil.SetLabelText(tipsGo, "MainProperty2", "");
					UIControlUtil.SetLabelText(tipsGo, "MainProperty2Value", "");
				}
				else if (item.GetItemSubType() == ItemSubType.ItemSubType_Clothes)
				{
					// 生命
					UIControlUtil.SetLabelText (tipsGo, "MainProperty1", Localization.Get ("Text_HpMaxPer"));
					UIControlUtil.SetLabelText (tipsGo, "MainProperty1Value", item.ServerData.HpMax.ToString ());
					UIControlUtil.SetLabelText (tipsGo, "MainProperty2", "");
					UIControlUtil.SetLabelText (tipsGo, "MainProperty2Value", "");
				}
				else if (item.GetItemSubType() == ItemSubType.ItemSubType_Ornament)
				{
					// 攻击 + 生命
					UIControlUtil.SetLabelText (tipsGo, "MainProperty1", Localization.Get ("Text_AttackPer"));
					UIControlUtil.SetLabelText (tipsGo, "MainProperty1Value", item.ServerData.Attack.ToString ());
					UIControlUtil.SetLabelText (tipsGo, "MainProperty2", Localization.Get ("Text_HpMaxPer"));
					UIControlUtil.SetLabelText (tipsGo, "MainProperty2Value", item.ServerData.HpMax.ToString ());
				}

				// 品质决定孔数
				EquipRandEntry entry = RCD.EquipRandEntry ();
				// Without the config entry the method returns here, so sub-property rows keep
				// whatever the previous item left in them.
				if (entry == null)
					return;
				// 处理可能存在的逆向操作，隐藏可能的额外属性
				for (int i = 1; i <= (int)ItemAttributeType.ItemAttributeType_Count; ++i) {
					GameObject freeSubProNode = CoreUtility.findGameObject (tipsGo, "SubProperty" + i);
					if (null != freeSubProNode) {
						freeSubProNode.SetActive (true);
					}
					GameObject freeSubTips = CoreUtility.findGameObject (tipsGo, "SubTips" + i);
					if (null != freeSubTips) {
						freeSubTips.SetActive (true);
					}
				}
				// The hole count comes from the item's quality and sets how many rows count as
				// open slots.
				UInt32 holeNumber = entry[(ItemQualityType)item.ClientData.Quality];
				int index = 1;
				UInt32 attribute = 0;
				foreach (string key in ItemUtil.ItemExtraAttribute) {
					attribute = 0;
					if (ItemUtil.ItemHasAttribute (key, item.ServerData, ref attribute)) {
						UIControlUtil.SetLabelText (tipsGo, "SubProperty" + index, Localization.Get ("Text_" + key));
						// Stored values are in tenths of a percent: an attribute of 125 is shown
						// as "+12.5%".
						UIControlUtil.SetLabelText (tipsGo, "SubProperty" + index + "Value", "+"+((float)attribute/10.0f).ToString("F1") + "%");
						GameObject freeSubTips = CoreUtility.findGameObject (tipsGo, "SubTips" + index);
						if (null != freeSubTips) {
							freeSubTips.SetActive (false);
						}
						index++;
					}
				}
				// Open slots with no attribute show the "NotHas" tip and hide the property row;
				// for example, with 3 holes and 2 attributes, row 3 is such an empty slot.
				for(; index <= holeNumber; index++)
				{
					UIControlUtil.SetLabelText (tipsGo, "SubTips" + index, Localization.Get ("NotHas"));

					GameObject freeSubProNode = CoreUtility.findGameObject (tipsGo, "SubProperty" + index);
					if (null != freeSubProNode) {
						freeSubProNode.SetActive (false);
					}
				}
				// Rows past the hole count show a quality hint whose key uses index + 1, so row 4
				// shows ToolTips_Quality5.
				for (; index <= (int)ItemAttributeType.ItemAttributeType_Count; index++) {
					GameObject freeSubProNode = CoreUtility.findGameObject (tipsGo, "SubProperty" + index);
					if (null != freeSubProNode) {
						freeSubProNode.SetActive (false);
					}

					GameObject freeSubTips = CoreUtility.findGameObject (tipsGo, "SubTips" + index);
					if (null != freeSubTips) {
						freeSubTips.SetActive (true);
					}

					UIControlUtil.SetLabelText (tipsGo, "SubTips" + index, Localization.Get ("ToolTips_Quality" + (index+1)));
				}
    }


    // 服从界面回调
    private void OnEquipTypeSelectedChanged(GameObject obj)
    {
        // The tab index is the last character of the clicked object's name, for example a name
        // ending in "2" gives Clothes; if parsing fails, index stays 0 and the tab becomes All.
        string text = obj.name;
        int index = 0;
        int.TryParse(text.Trim().Substring(text.Length - 1), out index);
        currentSelectType = (SelectPanelType)index;
        CheckHaveItems();
        SetItemListPanel();
    }
    private void SelectToOperate()
    {
        // Only SelectMaterial mode sends anything back; the list closes in every mode.
        switch (currentOperate)
        {
            case OperateType.OperateType_SelectMaterial:
                if(OperateEquipPanel.Me != null)
                {
                    OperateEquipPanel.Me.SetUpQualityMaterialData(materialsList);
                }
                break;
            default:
                break;
        }
        ClosePanel();
    }

    // 选中操作材料时的经验显示
    private void SetMaterialExperience()
    {
        // With no target the bar is hidden, because the needed experience depends on the target's
        // config.
        if (currentOperateItemId == 0)
        {
            Experience.SetActive(false);
            return;
        }
        Experience.SetActive(true);
        ClientItemData currentItem = ItemManager.Me.GetItem(currentOperateItemId);
        EquipDataEntry currentData = RCD.EquipDataEntry(currentItem.ItemBaseID);
        UInt32 addexp = 0;
        for (int i = 0; i < materialsList.Count; i++)
        {
            ClientItemData item = ItemManager.Me.GetItem(materialsList[i]);
            EquipDataEntry data = RCD.EquipDataEntry(item.ItemBaseID);
            // Each material adds the QualityAddExp of its own config entry; for example, materials
            // worth 100 and 150 give 250.
            addexp += data.QualityAddExp;
        }
        // The label shows added against remaining: with 500 needed and 200 already held, it reads
        // "250/300".
        CoreUtility.findGameObject(Experience, "ExpValue").GetComponent<UILabel>().text = addexp + "/" +  (currentData.QualityAddNeedExp - currentItem.ServerData.QualityExp);
        // The "will" bar includes the pending materials ((250 + 200) / 500 = 0.9), while the
        // current bar shows only what is already held (200 / 500 = 0.4).
        UIControlUtil.SetProgressBarPercentAndSprite(Experience, "ExpProgressWill", 
            ((float)(addexp + currentItem.ServerData.QualityExp)) / ((float)(currentData.QualityAddNeedExp)));
        UIControlUtil.SetProgressBarPercentAndSprite(Experience, "ExpProgress", 
            ((float)currentItem.ServerData.QualityExp)/ ((float)(currentData.QualityAddNeedExp)));
    }

    // 本界面的排序处理
    private int ItemCompare(UInt32 item1_id, UInt32 item2_id)
    {
        ClientItemData item1 = ItemManager.Me.GetItem(item1_id);
        ClientItemData item2 = ItemManager.Me.GetItem(item2_id);
        // Sorts by package type ascending, then item subtype ascending, then quality, item level
        // and strengthen level descending; the later keys are descending because the two items are
        // compared in reverse order.
        if (item1.GetPackageSubType() != item2.GetPackageSubType())
        {
            return item1.GetPackageSubType().CompareTo(item2.GetPackageSubType());
        }
        if (item1.GetItemSubType() != item2.GetItemSubType())
        {
            return item1.GetItemSubType().CompareTo(item2.GetItemSubType());
        }
        if (item1.ClientData.Quality != item2.ClientData.Quality)
        {
            return item2.ClientData.Quality.CompareTo(item1.ClientData.Quality);
        }
        if (item1.ClientData.Level != item2.ClientData.Level)
        {
            return item2.ClientData.Level.CompareTo(item1.ClientData.Level);
        }
        return item2.ServerData.StrengLevel.CompareTo(item1.ServerData.StrengLevel);
    }
    /// <summary>
    /// The values run from 0 to 3, matching the digit at the end of each tab object's name read by
    /// OnEquipTypeSelectedChanged.
    /// </summary>
    private enum SelectPanelType
    {
        SelectPanelType_All,
        SelectPanelType_Wepon,
        SelectPanelType_Clothes,
        SelectPanelType_Ornament,
    }
}
