/*
 * Shared base for dragon soul stone grids. It tags its drag data as the dragon stone type, and
 * when a non-empty grid starts a drag it publishes that data to the DragDropManager singleton. It
 * also builds the icon and background sprite data for a stone from its item id. Subclasses set the
 * source panel in Awake and read the published data back on drop.
 */
using System;
using UnityEngine;
using Protocol;


/*
 * 龙魂之石使用的控件
 * 1.背包中，并且可以可拖动性
 * 2.龙魂装备栏
 *  b.点击向下拖拽，可取到背包（需发送协议）
 */

public class DragonStoneGridBase : DragDropBase
{
     public static DragDropUIData GetDragDropUIData(UInt32 stone_id)
     {
         DragDropUIData ddUI = new DragDropUIData();
         ddUI.IconAtlas = PanelManager.GetAtlas("DragonStone_0_Atlas");
         ddUI.IconSpriteName = "";
         // If the item or its stone entry is not found, the icon sprite name stays empty.
         ClientItemData id = TSingleton<ItemManager>.Me.GetItem(stone_id); 
         if (id != null)
         {
             DragonSoulStone soulStone = RCD.DragonSoulStone((int)id.ItemBaseID, (int)id.ServerData.Level);
             if (soulStone != null) 
             {
                 ddUI.IconSpriteName = soulStone.Icon;
             }
             ddUI.BgAtlas1 = ddUI.IconAtlas;
             if (soulStone != null)
             {
                 // The quality is appended to the prefix, so quality 3 gives "skill_base_03".
                 ddUI.BgAtlas1SpriteName = "skill_base_0" + soulStone.quality.ToString() ;
             }
         }
         return ddUI;
     }
    // Init
    public virtual void Awake()
    {
        DragDropData.DragDrapType = DragDropType.DragDrop_Type_DragonStone;
    }

    #region OnItem
    public override void OnItemDragStart()
    {
        // An ItemId of 0 marks an empty grid, which cannot start a drag.
        if (DragDropData.ItemId == 0)
        {
            return;
        }
        TSingleton<DragDropManager>.Me.CurrentDragDropData = DragDropData;
        TSingleton<DragDropManager>.Me.UpdateDragDropUI(this.gameObject);
    }

    public override void OnItemDrop(GameObject obj)
    {
        base.OnItemDrop(obj);
    }
    #endregion
}
