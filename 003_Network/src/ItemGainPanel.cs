/*
 * Shows a panel listing up to ten gained items from a gift response. SetItemGainPanel fills a
 * ten-slot id buffer and shows the panel; when the panel is enabled, ShowItems turns each nonzero
 * id into a visible Item_i slot with its icon and quality-coloured name. Clicking a slot opens a
 * tooltip for its item.
 */
using System;
using UnityEngine;

public class ItemGainPanel : PanelBase
{
	public static ItemGainPanel Me;

	GameObject ItemTable;

	uint[] items = new uint[10];

	public ItemGainPanel()
	{
		Me = this;
	}

	protected override void OnPanelAttach()
	{
		IsNeedAdjustPanelDepth = true;
		IsCoverPanelStack = true;
		IsNeedCullColliderEvent = true;
		IsNeedShowPlayerCurrency = false;
		base.OnPanelAttach();

		ItemTable = CoreUtility.findGameObject(gameObject, "ItemTable");

		// 为GRID控件添加脚本
		UIItemGridAgent[] items = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
		foreach(UIItemGridAgent item in items)
		{
			UIItemGrid itemscript = CoreUtility.AttachUniqueComponent<UIItemGrid>(item.gameObject);
			if(itemscript)
				itemscript.CopyFromAgent();
		}
	}

	public void SetItemGainPanel(RepondGiftItemClientCmd cmd)
	{
		// Clearing first leaves the slots past cmd.num at zero, so ShowItems hides them.
		Array.Clear(items, 0, 10);
		Array.Copy(cmd.data, items, (long)cmd.num);
		ShowPanel();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		ShowItems();
	}

	void ShowItems()
	{
		for (int i = 0; i < 10; i++)
		{
			GameObject ItemObj = CoreUtility.findGameObject(ItemTable, "Item_" + i.ToString());
			// Zero marks an empty slot.
			if (items[i] != 0)
			{
				ItemObj.SetActive(true);
				uint itemID = items[i];
				ClientItemData data = TSingleton<ItemManager>.Me.GetItem((uint)itemID);
				CoreUtility.findGameObject(ItemObj, "ItemGrid").GetComponent<UIItemGrid>().SetGridItem(data);
				CoreUtility.findGameObjectComponent<UILabel>(ItemObj, "ItemName").text = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)data.ClientData.Quality) + data.ClientData.Name;
			}
			else
			{
				ItemObj.SetActive(false);
			}
		}

		ShowPanel();
	}

	void OnItemClicked(GameObject obj)
	{
		string str = obj.name;
		int j = 0;
		// Only the name's last character is parsed, so Item_7 gives 7, which fits the ten
		// single-digit slots; a failed parse leaves j at 0.
		int.TryParse(str.Trim().Substring(str.Length - 1), out j);

		if (ToolTipPanel.Me != null)
		{
			if (items[j] == 0)
				return;

			ClientItemData item = TSingleton<ItemManager>.Me.GetItem((uint)items[j]);
			ToolTipPanel.Me.ShowItemTipsPanel(item, NeedTipsSourceType.NeedTipsSourceType_Shop, ItemToolTipsLayout.Middle);
		}
	}
}
