/*
 * Gives Lua item lookups as a library table: an item's quality from the RCD item data entries, and
 * conversion between an item's base id and its per-instance this id through the ItemManager
 * singleton. Each handler returns one numeric result and falls back to 0 when no entry or item is
 * found.
 */
using System;
using UnityEngine;
using UniLua;

public class Item_forlua
{

    public const string LIB_NAME = "item";

    public static int OpenLib(ILuaState luaState)
    {
        NameFuncPair[] array = new NameFuncPair[]
		{
            //指定ID物品的品质
			new NameFuncPair("GetItemQuality",	                lua_GetItemQuality),
            //获取装备的主手武器的品质
            new NameFuncPair("GetEquipedWeaponQuality",				lua_GetEquipedWeaponQuality),

            //获取指定物品ID中积压的thisid 参数要不要是绑定
			new NameFuncPair("GetItemThisIdByBaseId",	           lua_GetItemThisIdByBaseId),

            //获取指定ThisID中的baseid
            new NameFuncPair("GetItemBaseIdByThisId",              lua_GetItemBaseIdByThisId),
		};

        luaState.L_NewLib(array);

        return 1;
    }


    static int lua_GetItemQuality(ILuaState luaState)
    {
        // L_CheckUnsigned raises a Lua error when argument 1 is not a number.
        uint ID = luaState.L_CheckUnsigned(1);
        ItemDataEntry entry = RCD.ItemDataEntry(ID);
        if (entry != null)
        {
            // Quality is cast to Int32 so it can be pushed as a Lua integer.
            luaState.PushInteger((Int32)entry.Quality);
        }
        else
        {
            luaState.PushInteger(0);
        }

        return 1;
    }

    static int lua_GetEquipedWeaponQuality(ILuaState luaState)
    {
        // Takes no Lua arguments; the weapon id comes from NewPlayerGuideUtil, and an id with no
        // item entry gives quality 0.
        uint weaponId = NewPlayerGuideUtil.GetEquipWeapon();

        ItemDataEntry entry = RCD.ItemDataEntry(weaponId);
        if (entry != null)
        {
            luaState.PushInteger((Int32)entry.Quality);
        }
        else
        {
            luaState.PushInteger(0);
        }

        return 1;
    }

    static int lua_GetItemThisIdByBaseId(ILuaState luaState)
    {
        uint itemBaseId = luaState.L_CheckUnsigned(1);
        bool Binded = luaState.ToBoolean(2);
        ClientItemData itemData = TSingleton<ItemManager>.Me.GetFirstItemByBaseId(itemBaseId, (Binded ? PackageSubType.PackageSubType_Common : PackageSubType.PackageSubType_Common));
        // Pushes 0 when no item with that base id is found.
        luaState.PushInteger((Int32)(itemData == null ? 0 : itemData.ItemThisID));

        return 1;
    }
    static int lua_GetItemBaseIdByThisId(ILuaState luaState)
    {
        uint itemThisId = luaState.L_CheckUnsigned(1);
        ClientItemData itemData = TSingleton<ItemManager>.Me.GetItem(itemThisId);
        uint itemBaseId = 0;
        if (itemData != null)
        {
            itemBaseId = itemData.ItemBaseID;
        }
        // Pushed as unsigned; 0 means no item has that this id.
        luaState.PushUnsigned(itemBaseId);

        return 1;
    }

}
