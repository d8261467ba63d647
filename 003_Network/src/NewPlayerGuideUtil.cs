/*
 * Static helpers for the new player guide. The UIControl methods read the main player's level and
 * the guide manager's done list and pass them to NGUIX_UIControlEnableComponent, either through
 * its static checks or to each component under one panel, including inactive ones. The find
 * helpers locate a control by panel name and path, optionally narrowed to the item grid that shows
 * a given item base id. CalcControlPos gives that control's world position. The item helpers pick
 * ids out of the equip and common packages.
 */
using System.Collections.Generic;


using UnityEngine;

/// <summary>
/// @function:新手引导工具类对象 
/// @note:提供给Lua的接口
/// @ingroup:GameMain
/// </summary>
public static class NewPlayerGuideUtil
{
    #region UIControl

	/// <summary>
	/// 使能新手引导階層
	/// </summary>
    public static void UpdateUIControl_Enable()
    {
        // The do/while(false) lets each guard break straight to the end; with no main player the
        // call does nothing.
        do
        {
            MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == role) break;

            // The level is read with a default of 0 and cast to int for the check.
            uint level = role.GetValueT("Level", (uint)0);
            NGUIX_UIControlEnableComponent.CheckEnable((int)level, TSingleton<NewPlayerGuideManager>.Me.DoneList);
        } while (false);
    }

	/// <summary>
	/// 可視化新手引導階層
	/// </summary>
    public static void UpdateUIControl_Visible()
    {
        do
        {
            MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == role) break;

            uint level = role.GetValueT("Level", (uint)0);
            NGUIX_UIControlEnableComponent.CheckVisible((int)level, TSingleton<NewPlayerGuideManager>.Me.DoneList);
        } while (false);
    }

	/// <summary>
	/// 重置新手引導階層
	/// </summary>
    public static void UpdateUIControl_Reset()
    {
        NGUIX_UIControlEnableComponent.Reset();
    }

	/// <summary>
	/// 使能新手引導階層
	/// </summary>
    public static void UpdateUIControl_Enable1(PanelBase panel)
    {
        do
        {
            // A missing panel or panel object skips the update.
            if (panel == null || null == panel.gameObject) break;

            MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == role) break;

            uint level = role.GetValueT("Level", (uint)0);

            // Passing true includes inactive children, so hidden controls are updated as well.
            NGUIX_UIControlEnableComponent[] ctrls = panel.gameObject.GetComponentsInChildren<NGUIX_UIControlEnableComponent>(true);
            foreach (NGUIX_UIControlEnableComponent ctrl in ctrls)
            {
                ctrl._CheckEnable((int)level, TSingleton<NewPlayerGuideManager>.Me.DoneList);
            }
        } while (false);
    }

	/// <summary>
	/// 可視化新手引導階層
	/// </summary>
    public static void UpdateUIControl_Visible1(PanelBase panel)
    {
        do
        {
            if (panel == null || null == panel.gameObject) break;

            MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == role) break;

            uint level = role.GetValueT("Level", (uint)0);

            NGUIX_UIControlEnableComponent[] ctrls = panel.gameObject.GetComponentsInChildren<NGUIX_UIControlEnableComponent>(true);
            foreach (NGUIX_UIControlEnableComponent ctrl in ctrls)
            {
                ctrl._CheckVisible((int)level, TSingleton<NewPlayerGuideManager>.Me.DoneList);
            }
            // After the per-component pass, the static visibility check also runs with the same
            // level and done list.
            NGUIX_UIControlEnableComponent.CheckVisible((int)level, TSingleton<NewPlayerGuideManager>.Me.DoneList);
        } while (false);
    }

	/// <summary>
	/// 重置新手引導階層資訊
	/// </summary>
    public static void UpdateUIControl_Reset1(PanelBase panel)
    {
        do
        {
            if (panel == null || null == panel.gameObject) break;

            // Each component under the panel, active or not, is reset.
            NGUIX_UIControlEnableComponent[] ctrls = panel.gameObject.GetComponentsInChildren<NGUIX_UIControlEnableComponent>(true);
            foreach (NGUIX_UIControlEnableComponent ctrl in ctrls)
            {
                ctrl._Reset();
            }
        } while (false);
    }

    public static Transform findControl(string panel_name, string ctrl_path)
    {
        PanelBase panel = PanelManager.GetPanel(panel_name);
        // Returns null when no panel has that name.
        if (panel == null) return null;

        return CoreUtility.findTransformX(panel.gameObject.transform, ctrl_path);
    }

    public static Vector3 CalcControlPos(Transform ctrl)
    {
        // For a widget, Update runs first so that worldCenter reflects the current layout; any
        // other transform returns its transform position.
        UIWidget widget = ctrl.GetComponent<UIWidget>();
        if (widget)
        {
            widget.Update();
            return widget.worldCenter;
        }
        else
        {
            return ctrl.position;
        }
    }

    public static Transform findItemControl(string panel_name, string ctrl_path, uint item_base_id)
    {
        Transform ctrl = findControl(panel_name, ctrl_path);
        if (null == ctrl) return null;

        // An item base id of 0 means the control itself is wanted.
        if (0 == item_base_id)
            return ctrl;

        UIItemGrid ig = ctrl.GetComponent<UIItemGrid>();
        if (null == ig)
        {
            UIItemPackageContainerBase container = ctrl.GetComponent<UIItemPackageContainerBase>() as UIItemPackageContainerBase;
            if (null != container)
            {
                // A container scans its sorted grids in order, stops at the first null grid or
                // grid without data, and takes the first grid whose base id matches.
                for (int i = 0; i < container.SortedItemCount; ++i)
                {
                    UIItemGrid grid = container[i];
                    if (null == grid) break;

                    ClientItemData id = grid.GridItemData;
                    if (null == id) break;

                    if (id.ItemBaseID == item_base_id)
                    {
                        ig = grid;
                        break;
                    }
                }
            }
            else // search from children
            {
                // Passing false skips inactive children, so only active grids are searched, and
                // the first match wins.
                UIItemGrid[] igs = ctrl.GetComponentsInChildren<UIItemGrid>(false);
                foreach (UIItemGrid i in igs)
                {
                    ClientItemData id = i.GridItemData;
                    if (null == id) continue;

                    if (id.ItemBaseID == item_base_id)
                    {
                        ig = i;
                        break;
                    }
                }
            }
        }

        // Returns null when the control has no grid showing that item.
        if (null == ig) return null;

        return ig.transform;
    }

    #endregion

    #region ItemData

    public const uint PurpleQualityEquipItemId = 99999999;

    /// <summary>
    /// Returns the base id of the first weapon enumerated in the equip package, or 0 when there is
    /// none or the item manager is missing.
    /// </summary>
    public static uint GetEquipWeapon()
    {
        do
        {
            if (null == TSingleton<ItemManager>.Me) break;

            Dictionary<uint, ClientItemData> itemDic = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
            foreach (KeyValuePair<uint, ClientItemData> kv in itemDic)
            {
                if (kv.Value.GetItemGeneralType() == ItemGeneralType.ItemGeneType_Weapon)
                {
                    return kv.Value.ItemBaseID;
                }
            }
        } while (false);

        return 0;
    }

    public static uint GetFirstPurpleQualityEquipByRole()
    {
        MainPlayerBaseComponent role = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == role) return 0;

        Dictionary<uint, ClientItemData> package = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        foreach (ClientItemData id in package.Values)
        {
            // Only equipment or weapons count, and an item with a nonzero profession must match
            // the player's role.
            if (!ItemUtil.IsEquipOrWeapon(id)) 
                continue;

            if (0 != id.ClientData.Profession)
            {
                if ((byte)role.GetValueT("Role", Role.Role_None) != id.ClientData.Profession)
                    continue;
            }

            // Returns the this id of the first eligible item with quality 4, or 0 if none is
            // found.
            if (4 == id.ClientData.Quality)
                return id.ItemThisID;
        }

        return 0;
    }

    #endregion


}
