/*
 * Drives the dragon-soul skill page. A click on one of a soul's skill slots either shows the skill
 * already in that slot or lists matching skill books from the common bag. OnSoulSkillClick stores
 * the slot type and soul id in shared fields, and every later handler (listing, details, equip,
 * unequip, operate) reads them, so it must run first. Clicking a listed book stores that book's
 * item id for OnEquipCurSkill and OnOperaSoulSkillItem. Equip and unequip are sent to the server
 * as dragon-soul commands, and operate requests pass the soul or the book to
 * OperateDragonSkillPanel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DragonSoulSubPanel_DragonSkill : SubPanelBase
{
	public override void Awake()
	{
		base.Awake();

		// Inactive children are included, so hidden templates such as the bag grid also get a
		// UIItemGrid built from their agent before the first list is drawn.
		UIItemGridAgent[] gridAgents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
		foreach (UIItemGridAgent agent in gridAgents)
		{
			UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
			if (grid)
			{
				grid.CopyFromAgent();
			}
		}
		m_BagGridObj = CoreUtility.findGameObject(gameObject, "template_PackageBagGrid");
		// The template stays hidden; SetItemListPanel clones it once per listed book and activates
		// each clone.
		m_BagGridObj.SetActive(false);

		m_SelectSkillPanelObj = CoreUtility.findGameObject(gameObject, "SelectSkillPanel");
		m_SoulSkillParentObj = CoreUtility.findGameObject(m_SelectSkillPanelObj, "PackageBagContent");

		m_EquipSkillClickInfoObj = CoreUtility.findGameObject(gameObject, "EquipSkillClickInfo");
		m_PackageSkillClickInfoObj = CoreUtility.findGameObject(gameObject, "PackageSkillClickInfo");
	}

	/// <summary>
	/// Entry point for a slot click. The type must match one of the three DragonSoulSkillType
	/// cases; any other type leaves m_CurSkill and m_CurRealSkill as the previous click set them.
	/// </summary>
	public void OnSoulSkillClick(DragonSoulData soul, int type)
	{
		// All three popups are closed first, so only the panel chosen below is visible.
		m_SelectSkillPanelObj.SetActive(false);
		m_EquipSkillClickInfoObj.SetActive(false);
		m_PackageSkillClickInfoObj.SetActive(false);

		m_CurSoulSkillType = type;
		m_CurSoulId = soul.this_id;

		string skillTypeStr = "";
		switch (type)
		{
			case (int)DragonSoulSkillType.DragonSoulSkillType_Combo:
				{
					m_CurSkill = soul.translate_skill;
					m_CurRealSkill = soul.RealTranslateSkill;

					skillTypeStr = Localization.Get("Text_DragonSoul_ComboSkill");
				}break;
			case (int)DragonSoulSkillType.DragonSoulSkillType_Uncombo:
				{
					m_CurSkill = soul.end_translate_skill;
					m_CurRealSkill = soul.RealEndTranslateSkill;
					skillTypeStr = Localization.Get("Text_DragonSoul_DeComboSkill");
				}break;
			case (int)DragonSoulSkillType.DragonSoulSkillType_Big:
				{
					m_CurSkill = soul.big_skill;
					m_CurRealSkill = soul.RealBigSkill;
					skillTypeStr = Localization.Get("Text_DragonSoul_BigSkill");
				}break;
		}

		// An id of 0 is treated as an empty slot. The player then picks a book from the bag, or,
		// with no book of this slot's type, gets a notice and the quick-get panel.
		if (m_CurSkill.id == 0)
		{
			if(!CheckHaveSkillItem(true))
			{
				BroadcastPanel.Me.AddBroadcastText("[C9AC80]"+Localization.Get("DragonSkill_HaveNoItem"));
				// The quick-get type is offset from DragonComboSkillBook by the slot type: a type
				// of 1 opens DragonComboSkillBook itself, and 2 opens the entry after it.
				ItemFastGotPanel.Me.Show((ItemFastGotType)(ItemFastGotType.DragonComboSkillBook+m_CurSoulSkillType - 1));
				return;
			}
			// Cleared so that an equip request sent before any book is clicked carries 0 rather
			// than a book from an earlier slot.
			m_CurClickItemId = 0;
			m_SelectSkillPanelObj.SetActive(true);
			m_EquipSkillClickInfoObj.SetActive(false);
			m_PackageSkillClickInfoObj.SetActive(false);

			UIControlUtil.SetLabelText(m_PackageSkillClickInfoObj, "SkillType", skillTypeStr);

			SetItemListPanel();
		}
		else
		{
			m_SelectSkillPanelObj.SetActive(false);
			m_EquipSkillClickInfoObj.SetActive(true);
			m_PackageSkillClickInfoObj.SetActive(false);

			UIControlUtil.SetLabelText(m_EquipSkillClickInfoObj, "SkillType", skillTypeStr);

			SetCurSkillInfo();
		}
	}

	public void UpdateDragonSoulSkill()
	{

	}

	/// <summary>
	/// Shows the equipped slot's skill. The text comes from the hash-keyed SkillEntry, and the icon
	/// comes from the DragonSkill row for the slot's id and level.
	/// </summary>
	void SetCurSkillInfo()
	{
		SkillEntry curSkillsEntry = RCD.SkillEntry(m_CurRealSkill.hash_key);
		DragonSkill dsEntry = RCD.DragonSkill(m_CurSkill.id, m_CurSkill.level);

		_SetCurSkillInfo(m_EquipSkillClickInfoObj, curSkillsEntry, dsEntry);
	}

	/// <summary>
	/// Fills one detail popup with level, name, description and icon, plus the next level's
	/// description; both the equipped view and the bag view use it. Example: at level 3 it looks up
	/// level 4 of the same skill id, and if no such entry exists the max-level text shows and the
	/// next description is blanked.
	/// </summary>
	void _SetCurSkillInfo(GameObject obj, SkillEntry skillEntry, DragonSkill dsEntry)
	{
		CoreUtility.findGameObjectComponent<UILabel>(obj, "SkillDescrDesLab").text = skillEntry.Saying;
		CoreUtility.findGameObjectComponent<UILabel>(obj, "SkillNameDesLab").text = "Lv"+skillEntry.Level.ToString()+skillEntry.Name;
		CoreUtility.findGameObjectComponent<UISprite>(obj, "DsSkillIcon").spriteName = dsEntry.Image;

		SkillEntry nextSkill = RCD.SkillEntry(skillEntry.id, (ushort)(skillEntry.Level+1));
		if(nextSkill != null)
		{
			CoreUtility.findGameObjectComponent<UILabel>(obj, "NextTips").text = Localization.Get("Soul_Tips1");
			CoreUtility.findGameObjectComponent<UILabel>(obj, "SkillDescrDesLabNext").text = nextSkill.Saying;
		}
		else
		{
			CoreUtility.findGameObjectComponent<UILabel>(obj, "NextTips").text = Localization.Get("DragonSkill_MaxLevel");
			CoreUtility.findGameObjectComponent<UILabel>(obj, "SkillDescrDesLabNext").text = "";
		}
	}

	/// <summary>
	/// Orders item instance ids by base item id, ascending, so books of the same kind sit together.
	/// Both ids must resolve in ItemManager.
	/// </summary>
	private int ItemCompare(uint item1_id, uint item2_id)
	{
		ClientItemData item1 = TSingleton<ItemManager>.Me.GetItem(item1_id);
		ClientItemData item2 = TSingleton<ItemManager>.Me.GetItem(item2_id);

		return item1.ItemBaseID.CompareTo(item2.ItemBaseID);
	}

	/// <summary>
	/// Rebuilds the book list. It collects common-bag items of subtype DragonSkillBook1 whose book
	/// Type equals the current slot type, clears the old rows and sorts the ids with ItemCompare.
	/// It then clones the template once per book, lays out the table and resets the scroll view to
	/// its start.
	/// </summary>
	void SetItemListPanel()
	{
		m_CurSoulSkillItems.Clear();

		Dictionary<uint, ClientItemData> allItems = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
		foreach (uint this_id in allItems.Keys)
		{
			if (ItemSubType.ItemSubType_DragonSkillBook1 == allItems[this_id].GetItemSubType())
			{
				DragonSkillBook dsBook = RCD.DragonSkillBook(allItems[this_id].ItemBaseID);
				// Items with no DragonSkillBook row are skipped.
				if (dsBook != null && dsBook.Type == m_CurSoulSkillType)
				{
					m_CurSoulSkillItems.Add(this_id);
				}
			}
		}

		CoreUtility.DestroyAllChildrenImmediate(m_SoulSkillParentObj);
		m_CurSoulSkillItems.Sort(ItemCompare);

		//创建Grid
		for (int item_index = 0; item_index < m_CurSoulSkillItems.Count; item_index++)
		{
			GameObject newGo = NGUITools.AddChild(m_SoulSkillParentObj, m_BagGridObj);
			newGo.SetActive(true);
			ClientItemData item_data = TSingleton<ItemManager>.Me.GetItem(m_CurSoulSkillItems[item_index]);
			// Relies on the template carrying a UIItemGrid, like the one Awake attaches to agent
			// objects.
			UIItemGrid newIemGrid = newGo.GetComponent<UIItemGrid>();
			newIemGrid.SetGridItem(item_data);
			newIemGrid.ClickCallBack = ItemGridClicked;
		}

		m_SoulSkillParentObj.GetComponent<UITable>().Reposition();
		m_SoulSkillParentObj.GetComponentInParent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Shows details of a clicked bag book. The book row gives the dragon skill and level, and
	/// indexing that DragonSkill by the slot type gives the skill id used to look up the SkillEntry
	/// at the book's level.
	/// </summary>
	void ItemGridClicked(ClientItemData item)
	{
		if(item == null)
			return;

		// Kept for OnEquipCurSkill and OnOperaSoulSkillItem.
		m_CurClickItemId = item.ItemThisID;

		m_PackageSkillClickInfoObj.SetActive(true);
		DragonSkillBook book = RCD.DragonSkillBook(item.ItemBaseID);
		DragonSkill dsEntry = RCD.DragonSkill((ushort)book.DragonSkill, (ushort)book.level);
		SkillEntry skillEntry=RCD.SkillEntry(dsEntry[(ushort)m_CurSoulSkillType], (ushort)book.level);

		_SetCurSkillInfo(m_PackageSkillClickInfoObj, skillEntry, dsEntry);
	}

	void OnClosePackageSkillInfo()
	{
		m_PackageSkillClickInfoObj.SetActive(false);
	}

	void OnCloseEquipSkillInfo()
	{
		m_EquipSkillClickInfoObj.SetActive(false);
	}

	void OnCloseSkillPackagePanel()
	{
		m_SelectSkillPanelObj.SetActive(false);
	}

	/// <summary>
	/// Closes the popups and asks the server to empty the current slot of the current soul.
	/// </summary>
	void OnUnEuipCurSkill()
	{
		m_SelectSkillPanelObj.SetActive(false);
		m_EquipSkillClickInfoObj.SetActive(false);

		UnequipDragonSkillBook unEquipSkillMsg = new UnequipDragonSkillBook();
		unEquipSkillMsg.dragon_soul_this_id = m_CurSoulId;
		unEquipSkillMsg.skill_type = (uint)m_CurSoulSkillType;

		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (int)dragon_soul_command.UNEQUIP_DRAGON_SKILL_BOOK_CLIENTCMD_C, unEquipSkillMsg);
	}

	/// <summary>
	/// Unlike the check on a slot click, any skill book in the bag passes here, whatever its type.
	/// </summary>
	void OnOperaSoulSkill()
	{
		if (!CheckHaveSkillItem())
		{
			BroadcastPanel.Me.AddBroadcastText("[C9AC80]"+Localization.Get("DragonSkill_HaveNoItem"));
			ItemFastGotPanel.Me.Show((ItemFastGotType)(ItemFastGotType.DragonComboSkillBook+m_CurSoulSkillType - 1));
			return;
		}

		m_SelectSkillPanelObj.SetActive(false);
		m_EquipSkillClickInfoObj.SetActive(false);

		// The soul is looked up again by id, so the panel receives the manager's current data.
		if(OperateDragonSkillPanel.Me != null)
		{
			DragonSoulData soul = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(m_CurSoulId);
			OperateDragonSkillPanel.Me.UpdateDragonSoulSkill(soul, m_CurSoulSkillType);
		}
	}

	void OnOperaSoulSkillItem()
	{
		m_SelectSkillPanelObj.SetActive(false);
		m_PackageSkillClickInfoObj.SetActive(false);


		if(OperateDragonSkillPanel.Me != null)
		{
			ClientItemData item = TSingleton<ItemManager>.Me.GetItem(m_CurClickItemId);
			OperateDragonSkillPanel.Me.UpdateDragonSoulSkill(item);
		}
	}

	/// <summary>
	/// Scans the common bag for a skill book that has a DragonSkillBook row. With sameType false,
	/// any such book returns true; with sameType true, only a book whose Type equals
	/// m_CurSoulSkillType counts. A bag with no such book returns false.
	/// </summary>
	bool CheckHaveSkillItem(bool sameType=false)
	{
		Dictionary<uint, ClientItemData> allItems = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
		foreach (uint this_id in allItems.Keys)
		{
			if (ItemSubType.ItemSubType_DragonSkillBook1 == allItems[this_id].GetItemSubType())
			{
				DragonSkillBook dsBook = RCD.DragonSkillBook(allItems[this_id].ItemBaseID);
				if (dsBook != null)
				{
					if(!sameType || dsBook.Type == m_CurSoulSkillType)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Sends the equip request for the book last clicked in the list, into the current slot of the
	/// current soul.
	/// </summary>
	void OnEquipCurSkill()
	{
		m_SelectSkillPanelObj.SetActive(false);
		m_PackageSkillClickInfoObj.SetActive(false);

		EquipDragonSkillBook equipSkillMsg = new EquipDragonSkillBook();
		equipSkillMsg.dragon_soul_this_id = m_CurSoulId;
		equipSkillMsg.skill_type = (uint)m_CurSoulSkillType;
		equipSkillMsg.book_this_id = (uint)m_CurClickItemId;

		Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (int)dragon_soul_command.EQUIP_DRAGON_SKILL_BOOK_CLIENTCMD_C, equipSkillMsg);
	}

	GameObject m_EquipSkillClickInfoObj;
	GameObject m_PackageSkillClickInfoObj;
	GameObject m_SelectSkillPanelObj;
	GameObject m_BagGridObj;
	GameObject m_SoulSkillParentObj;

	/// <summary>
	/// Slot skill key and its hash key, chosen in OnSoulSkillClick and read by SetCurSkillInfo.
	/// </summary>
	SkillKey m_CurSkill = new SkillKey();
	HashKey m_CurRealSkill = new HashKey();

	/// <summary>
	/// Slot type and soul id from the last slot click; every later request and the list filter use
	/// them.
	/// </summary>
	int m_CurSoulSkillType;
	ushort m_CurSoulId = 0;

	List<uint> m_CurSoulSkillItems = new List<uint>();
	uint m_CurClickItemId = 0;
};
