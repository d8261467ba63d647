/*
 * Exposes C# functions to Lua as the library "guide", so tutorial scripts can drive
 * NewPlayerGuidePanel and query game state. Most lock functions follow the same order. They read
 * their arguments, push the global CSharpCoroutine and check with IsGuidingLuaCoroutine that the
 * caller is the coroutine the panel is driving. They then ask the panel to lock a control and
 * yield through UniLuaUtil.LuaCoroutineSleep only if the lock succeeded. The remaining functions
 * are queries. They return item base ids, this_ids or dotted control paths, which a script can
 * pass back into the lock functions.
 */
using System.Collections.Generic;
using UniLua;
using UnityEngine;

public static class NewPlayerGuide_forlua
{
    public const string LIB_NAME = "guide";

    /// <summary>
    /// Each entry maps the name a Lua script calls to its C# handler. The function returns 1
    /// because L_NewLib leaves the new library table on the stack.
    /// </summary>
    public static int OpenLib(ILuaState luaState)
    {
        NameFuncPair[] defs = new NameFuncPair[] {
            new NameFuncPair("StartGuide",lua_StartGuide),
            new NameFuncPair("WaitPanelShown",lua_WaitPanelShown),
            new NameFuncPair("SetLockChildSprite",lua_SetLockChildSprite),
            new NameFuncPair("SetLockChildLabel",lua_SetLockChildLabel),
            new NameFuncPair("LockClickableControl", lua_LockClickableControl),
            new NameFuncPair("LockClickableFixedPosition", lua_LockClickableFixedPosition),
            new NameFuncPair("LockClickableFunctionControl", lua_LockClickableFunctionControl),
            new NameFuncPair("WeakGuide", lua_WeakGuide),
            new NameFuncPair("HUDPanel_ExpandIconManager", lua_HUDPanel_ExpandIconManager),
            new NameFuncPair("HUDPanel_IsIconManagerExpand", lua_HUDPanel_IsIconManagerExpand),
            new NameFuncPair("IconBirth", lua_IconBirth),
            new NameFuncPair("IconFlyTo", lua_IconFlyTo),
            new NameFuncPair("IconDisappear", lua_IconDisappear),
            new NameFuncPair("LockClickableItem", lua_LockClickableItem),
            new NameFuncPair("LockCharacterPanelScrollViewItem", lua_LockCharacterPanelScrollViewItem),
            new NameFuncPair("LockClickableEquipWeapon", Lua_LockClickableEquipWeapon),
            new NameFuncPair("GetLastThreeStarsInstance", Lua_GetLastThreeStarsInstance),
            new NameFuncPair("CenterOnGroup", Lua_CenterOnGroup),

            new NameFuncPair("GetWeaponBaseIdByQuality", lua_GetWeaponBaseIdByQuality),
            new NameFuncPair("GetClothBaseIdByQuality",lua_GetClothBaseIdByQuality),
            new NameFuncPair("GetOrnamentBaseIdByQuality",lua_GetOrnamentBaseIdByQuality),

            new NameFuncPair("GetPlayerRole",lua_GetPlayerRole),
            new NameFuncPair("SpecialFindDragonSoulForEquip",lua_SpecialFindDragonSoulForEquip),
            new NameFuncPair("FindFunctionControlPath",lua_FindFunctionControlPath),
            new NameFuncPair("LockWorldMapCurrentInstance",lua_LockWorldMapCurrentInstance),
            new NameFuncPair("ScrollUITableItemToValidPositionV",lua_ScrollUITableItemToValidPositionV),
            new NameFuncPair("GetDragonSoulStarNumMinMaxThisIdForInherit",lua_GetDragonSoulStarNumMinMaxThisIdForInherit),
			new NameFuncPair("GetDragonSoulInheritSelectGridByThisId",lua_GetDragonSoulInheritSelectGridByThisId),
            new NameFuncPair("GetFirstChargeSoulItemId",lua_GetFirstChargeSoulItemId),
            new NameFuncPair("FirstBattleUsingDragonPath",lua_FirstBattleUsingDragonPath),
            new NameFuncPair("GetFirstPurpleQualityEquip",lua_GetFirstPurpleQualityEquip),

         };
        luaState.L_NewLib(defs);
        return 1;
    }

    /// <summary>
    /// Argument 1 is the guide id, and L_CheckInteger raises a Lua error if it is not an integer.
    /// Argument 2 is an optional delay in seconds, with a default of 0.
    /// </summary>
    private static int lua_StartGuide(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        int guideId = luaState.L_CheckInteger(1);
        float delayTime = 0;
        if (!luaState.IsNoneOrNil(2))
        {
            delayTime = (float)luaState.L_CheckNumber(2);
        }

        // When another guide is already running, the delay is raised to at least 0.5. For example,
        // a request of 0.2 becomes 0.5, while 1.0 stays 1.0.
        if (NewPlayerGuidePanel.Me.m_CurrGuideId > 0 && delayTime < 0.5f)
        {
            delayTime = 0.5f;
        }

        NewPlayerGuidePanel.Me.StartGuide(guideId, delayTime);
        return 0;
    }

    /// <summary>
    /// Argument 2 defaults to true when it is absent or nil.
    /// </summary>
    private static int lua_WaitPanelShown(ILuaState luaState)
    {
        string panel_name = luaState.ToString(1);
        bool need_be_last_panel = true;
        if (!luaState.IsNoneOrNil(2))
        {
            need_be_last_panel = luaState.ToBoolean(2);
        }

        PanelBase panel = PanelManager.GetPanel(panel_name);
        // An unknown panel, or one that is already visible, returns at once, so the script keeps
        // running without waiting.
        if (panel == null || panel.visible)
        {
            return 0;
        }

        // The global is pushed above the arguments and read back at index -1. Only the coroutine
        // that the guide panel is driving may be suspended here.
        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        NewPlayerGuidePanel.Me.WaitPanelShown(panel_name, need_be_last_panel);
        // Registers the wait with the panel before yielding, so the panel knows what the suspended
        // script is waiting for.
        return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
    }

    private static int lua_SetLockChildSprite(ILuaState luaState)
    {
        // L_CheckString requires argument 1 to be a string. The value is stored on the panel for
        // the lock calls that follow.
        if (NewPlayerGuidePanel.Me)
        {
            NewPlayerGuidePanel.Me.m_CurrLockChildSprite = luaState.L_CheckString(1);
        }
        return 0;
    }

    private static int lua_SetLockChildLabel(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me)
        {
            NewPlayerGuidePanel.Me.m_CurrLockChildLabel = luaState.L_CheckString(1);
        }
        return 0;
    }

    private static int lua_LockClickableControl(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        // ToBoolean gives false when argument 3 is absent, so the has_icon flag is optional.
        string panel_name = luaState.ToString(1);
        string control_path = luaState.ToString(2);
        bool has_icon = luaState.ToBoolean(3);

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        // The script yields only when the panel accepted the lock. On failure the function returns
        // 0 and the script continues at once.
        if (NewPlayerGuidePanel.Me.LockClickableControl(panel_name, control_path, has_icon))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }
        return 0;
    }

    private static int lua_LockClickableFixedPosition(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        // Only x and y come from Lua, and both are required. z is always 0.
        Vector3 pos = Vector3.zero;
        pos.x = (float)luaState.L_CheckNumber(1);
        pos.y = (float)luaState.L_CheckNumber(2);
        pos.z = 0;

        bool has_icon = luaState.ToBoolean(3);

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        if (NewPlayerGuidePanel.Me.LockClickableFixedPosition(pos, has_icon))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }
        return 0;
    }

    private static int lua_LockClickableFunctionControl(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        string panel_name = luaState.ToString(1);
        string function_name = luaState.ToString(2);
        bool has_icon = luaState.ToBoolean(3);
        string open_window = luaState.ToString(4);

        // Checks HUD_Rest children Function_0 to Function_9 and takes the first whose
        // LogicPanelName matches. An empty open_window accepts any FunctionName. The path is
        // HUD_Rest's own name plus the child name. For example, if HUD_Rest is named "Rest" and
        // Function_3 matches, the path is "Rest.Function_3".
        string control_path = "";
        for (int i = 0; i < 10; ++i)
        {
            NGUIX_UIPanelMessage funcPanel = CoreUtility.findGameObjectComponent<NGUIX_UIPanelMessage>(HUDPanel.Me.HUD_Rest, "Function_" + i);
            if (null != funcPanel && funcPanel.LogicPanelName == function_name)
            {
                if (string.IsNullOrEmpty(open_window) || funcPanel.FunctionName == open_window)
                {
                    control_path = HUDPanel.Me.HUD_Rest.name + "." + funcPanel.name;
                    break;
                }
            }
        }
        // With no matching function entry, the function returns before reading the coroutine, so
        // nothing is locked and the script continues.
        if (string.IsNullOrEmpty(control_path))
        {
            return 0;
        }

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        if (NewPlayerGuidePanel.Me.LockClickableControl(panel_name, control_path, has_icon))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }


        return 0;

    }

    private static int lua_WeakGuide(ILuaState luaState)
    {
        // Unlike the lock functions, this does not check the guiding coroutine and never yields.
        // It only hands the found object to the panel and returns no values.
        string panelName = luaState.L_ToString(1);
        string controlPath = luaState.L_ToString(2);

        if (string.IsNullOrEmpty(controlPath))
        {
            return 0;
        }

        PanelBase panel = PanelManager.GetPanel(panelName);
        if (panel == null)
        {
            return 0;
        }


        // controlPath is a dotted child path resolved under the panel's root object. If nothing is
        // found, nothing happens.
        GameObject controlObj = CoreUtility.findGameObjectX(panel.gameObject, controlPath);
        if (null != controlObj && null != NewPlayerGuidePanel.Me)
        {
            NewPlayerGuidePanel.Me.WeakGuide(controlObj);
        }

        return 0;

    }

    private static int lua_HUDPanel_ExpandIconManager(ILuaState luaState)
    {

        if (HUDPanel.Me == null)
        {
            return 0;
        }

        // A missing argument reads as false.
        bool order = luaState.ToBoolean(1);
        HUDPanel.Me.ExpandIconManager(order);

        return 0;
    }

    private static int lua_HUDPanel_IsIconManagerExpand(ILuaState luaState)
    {

        // Returns no values when the HUD is absent, so Lua receives nil rather than false.
        if (HUDPanel.Me == null)
        {
            return 0;
        }

        luaState.PushBoolean(HUDPanel.Me.IsIconManagerExpand());

        return 1;
    }

    private static int lua_IconBirth(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        // Both the atlas name and the sprite name are required strings.
        string atlasName = luaState.L_CheckString(1);
        string spriteName = luaState.L_CheckString(2);

        NewPlayerGuidePanel.Me.IconBirth(atlasName, spriteName);

        return 0;
    }

    private static int lua_IconFlyTo(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        // All three numbers are required. They are passed straight to the panel without range
        // checks.
        float x = (float)luaState.L_CheckNumber(1);
        float y = (float)luaState.L_CheckNumber(2);
        float duration = (float)luaState.L_CheckNumber(3);

        NewPlayerGuidePanel.Me.IconFlyTo(x, y, duration);

        return 0;
    }

    private static int lua_IconDisappear(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        NewPlayerGuidePanel.Me.IconDisappear();

        return 0;
    }

    private static int lua_LockClickableItem(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        string panel_name = luaState.ToString(1);
        string control_path = luaState.ToString(2);
        // L_CheckUnsigned requires argument 3 to be a non-negative integer. It is passed through
        // to LockClickableItem together with the path.
        uint     itembaseid = luaState.L_CheckUnsigned(3);
        bool has_icon = luaState.ToBoolean(4);

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        if (NewPlayerGuidePanel.Me.LockClickableItem(panel_name, control_path, itembaseid, has_icon))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }
        return 0;
    }

    private static int lua_LockCharacterPanelScrollViewItem(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        uint id = luaState.L_CheckUnsigned(1);
        bool has_icon = luaState.ToBoolean(2);

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        if (NewPlayerGuidePanel.Me.LockCharacterPanelScrollViewItem(id, has_icon))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }
        return 0;
    }

    private static int Lua_LockClickableEquipWeapon(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }

        // Works like LockClickableItem, but the item base id comes from
        // NewPlayerGuideUtil.GetEquipWeapon instead of Lua. The Lua arguments therefore shift: 1
        // is the panel, 2 is the path and 3 is has_icon.
        uint itembaseid = NewPlayerGuideUtil.GetEquipWeapon();
        string panel_name = luaState.ToString(1);
        string control_path = luaState.ToString(2);
        bool has_icon = luaState.ToBoolean(3);

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }
        if (NewPlayerGuidePanel.Me.LockClickableItem(panel_name, control_path, itembaseid, has_icon))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }
        return 0;
    }

    private static int Lua_GetLastThreeStarsInstance(ILuaState luaState)
    {

        // Takes no Lua arguments and pushes whatever InstanceAreaInfo returns as an integer.
        InstanceAreaInfo infoArea = TSingleton<InstanceAreaInfo>.Me;
        int group = infoArea.GetLastThreeStarsInstance();
        luaState.PushInteger(group);
        return 1;
    }

    private static int Lua_CenterOnGroup(ILuaState luaState)
    {
        // Ignores its arguments. Nothing moves when the world map panel is not open.
        InstanceAreaInfo infoArea = TSingleton<InstanceAreaInfo>.Me;
        int groupId = infoArea.GetLastThreeStarsInstanceGroup();
        if (WorldMapPanel.Me != null)
        {
            WorldMapPanel.Me.CenterOnGroupWithOutSpring(groupId);
        }
        return 0;
    }


    //获得下一个关卡,调转至相应切换界面 推关卡用
    private static int lua_LockWorldMapCurrentInstance(ILuaState luaState)
    {
        ushort instanceid = 0;
        // The group id is the return value, and the instance id is written through the out
        // parameter.
        int groupid = TSingleton<InstanceAreaInfo>.Me.GetCurrentInstanceAndGroup(out instanceid);

        InstanceGroupEntry groupData = RCD.InstanceGroup((ushort)groupid);
        if (groupData == null)
        {
            return 0;
        }

        //没有下一个
        if (instanceid == 0)
        {
            return 0;
        }

        // For group 3 and instance 12, the path is "WatchArea.WorldMapContent.DiTu_3.Instance_12".
        // The lock targets WorldMapPanel with has_icon set to true.
        string control_path = "WatchArea.WorldMapContent.DiTu_" + groupid + ".Instance_" + instanceid;

        luaState.GetGlobal("CSharpCoroutine");
        UniLuaCSharpCoroutine curCoroutine = luaState.ToUserData(-1) as UniLuaCSharpCoroutine;
        if (!NewPlayerGuidePanel.Me.IsGuidingLuaCoroutine(curCoroutine))
        {
            return 0;
        }

        if (NewPlayerGuidePanel.Me.LockClickableControl("WorldMapPanel", control_path, true))
        {
            return UniLuaUtil.LuaCoroutineSleep(luaState, 0);
        }
        return 0;
    }

    private static int lua_GetWeaponBaseIdByQuality(ILuaState luaState)
    {
        // Returns the first weapon in the common package whose required level is at or below the
        // player's level, whose profession equals the player's role and whose quality equals
        // argument 1. Dictionary enumeration order decides which one wins when several match. The
        // result is 0 when nothing matches or the guide panel is absent.
        uint baseID = 0;
        if (NewPlayerGuidePanel.Me == null)
        {
            luaState.PushInteger(0);
            return 1;
        }

        MainPlayerBaseComponent mainPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // Without a player component, the role stays Role_Num and the level stays 0. Only level-0
        // items whose profession byte equals Role_Num can then match.
        Role playerRole = Role.Role_Num;
        uint playerLevel = 0;
        if (null != mainPlayerBase)
        {
            playerRole = mainPlayerBase.GetValueT<Role>("Role", Role.Role_Num);
            playerLevel = mainPlayerBase.GetValueT<uint>("Level", 0);
        }

        ItemQualityType itemQuality = (ItemQualityType)luaState.L_CheckInteger(1);

        if (null != TSingleton<ItemManager>.Me)
        {
            Dictionary<uint, ClientItemData> itemDatas = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
            foreach(var item in itemDatas)
            {
                if (item.Value.ClientData.Level <= playerLevel
                    && item.Value.ClientData.Profession == (byte)playerRole
                    && (item.Value.GetItemGeneralType() == ItemGeneralType.ItemGeneType_Weapon)
                    && item.Value.ClientData.Quality == (int)itemQuality)
                {
                    baseID = item.Value.ItemBaseID;
                    break;
                }
            }
        }

        luaState.PushInteger((int)baseID);
        return 1;
    }
    private static int lua_GetClothBaseIdByQuality(ILuaState luaState)
    {
        // Uses the same search as the weapon query, but an item matches only when its general type
        // is equip and its subtype is clothes.
        uint baseID = 0;
        if (NewPlayerGuidePanel.Me == null)
        {
            luaState.PushInteger(0);
            return 1;
        }

        MainPlayerBaseComponent mainPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        Role playerRole = Role.Role_Num;
        uint playerLevel = 0;
        if (null != mainPlayerBase)
        {
            playerRole = mainPlayerBase.GetValueT<Role>("Role", Role.Role_Num);
            playerLevel = mainPlayerBase.GetValueT<uint>("Level", 0);
        }

        ItemQualityType itemQuality = (ItemQualityType)luaState.L_CheckInteger(1);

        if (null != TSingleton<ItemManager>.Me)
        {
            Dictionary<uint, ClientItemData> itemDatas = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
            foreach (var item in itemDatas)
            {
                if (item.Value.ClientData.Level <= playerLevel
                    && item.Value.ClientData.Profession == (byte)playerRole
                    && (ItemGeneralType.ItemGeneType_Equip == item.Value.GetItemGeneralType() && item.Value.GetItemSubType() == ItemSubType.ItemSubType_Clothes)
                    && item.Value.ClientData.Quality == (int)itemQuality)
                {
                    baseID = item.Value.ItemBaseID;
                    break;
                }
            }
        }

        luaState.PushInteger((int)baseID);
        return 1;
    }
    private static int lua_GetOrnamentBaseIdByQuality(ILuaState luaState)
    {
        // Like the clothes query with the ornament subtype, except that profession is never
        // compared, so an ornament for any role can match.
        uint baseID = 0;
        if (NewPlayerGuidePanel.Me == null)
        {
            luaState.PushInteger(0);
            return 1;
        }

        MainPlayerBaseComponent mainPlayerBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        uint playerLevel = 0;
        if (null != mainPlayerBase)
        {
            mainPlayerBase.GetValueT<Role>("Role", Role.Role_Num);
            playerLevel = mainPlayerBase.GetValueT<uint>("Level", 0);
        }

        ItemQualityType itemQuality = (ItemQualityType)luaState.L_CheckInteger(1);

        if (null != TSingleton<ItemManager>.Me)
        {
            Dictionary<uint, ClientItemData> itemDatas = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
            foreach (var item in itemDatas)
            {
                if (item.Value.ClientData.Level <= playerLevel
                    && (ItemGeneralType.ItemGeneType_Equip == item.Value.GetItemGeneralType() && item.Value.GetItemSubType() == ItemSubType.ItemSubType_Ornament)
                    && item.Value.ClientData.Quality == (int)itemQuality)
                {
                    baseID = item.Value.ItemBaseID;
                    break;
                }
            }
        }

        // The uint base id is cast to int for Lua.
        luaState.PushInteger((int)baseID);
        return 1;
    }

    private static int lua_GetPlayerRole(ILuaState luaState)
    {
        if (NewPlayerGuidePanel.Me == null)
        {
            return 0;
        }
        EntityBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // Falls back to Role_Warrior when no Role value is stored. Returns no values when the
        // guide panel is absent.
        Role role = mainPlayer.GetValueT<Role>("Role", Role.Role_Warrior);
        luaState.PushInteger((int)role);
        return 1;
    }

    private static int lua_SpecialFindDragonSoulForEquip(ILuaState luaState)
    {
        string path = "";
        luaState.PushString(path);
        return 1;
    }

    private static int lua_FindFunctionControlPath(ILuaState luaState)
    {
        string logicName = luaState.ToString(1);
        string logicFunction = luaState.ToString(2);

        // Checks HUD_Rest children Function_0 to Function_8. A match returns a fixed prefix,
        // "HUD_Rest.GroupTween.GroupTweenPosition.GroupTweenScale.", followed by the child name.
        // An empty logicFunction accepts any FunctionName, and no match returns an empty string.
        for (int i = 0; i < 9; ++i)
        {
            NGUIX_UIPanelMessage funcPanel = CoreUtility.findGameObjectComponent<NGUIX_UIPanelMessage>(HUDPanel.Me.HUD_Rest, "Function_" + i);
            if (null != funcPanel && funcPanel.LogicPanelName == logicName)
            {
                if (string.IsNullOrEmpty(logicFunction) || logicFunction == funcPanel.FunctionName)
                {
                    luaState.PushString("HUD_Rest.GroupTween.GroupTweenPosition.GroupTweenScale." + funcPanel.name);
                    return 1;
                }
            }
        }

        luaState.PushString("");
        return 1;
    }

    private static int lua_ScrollUITableItemToValidPositionV(ILuaState luaState)
    {
        // Scrolls the vertical UIScrollView that holds a UITable so that the item at control_path
        // comes into view. Every path returns no values to Lua.
        string panel_name = luaState.ToString(1);
        string control_path = luaState.ToString(2);

        PanelBase panel = PanelManager.GetPanel(panel_name);
        if (panel == null)
        {
            return 0;
        }

        GameObject target = CoreUtility.findGameObjectX(panel.gameObject, control_path);
        if (null == target)
        {
            return 0;
        }

        UITable table = target.GetComponentInParent<UITable>();
        // A zero column count is rejected here because columns is used as a divisor below.
        if (null == table || 0 == table.columns)
        {
            return 0;
        }

        UIScrollView sv = table.GetComponentInParent<UIScrollView>();
        if (null == sv)
        {
            return 0;
        }

        List<Transform> childrens = table.GetChildList();
        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(target.transform, false);
        // The index is the target's position among the table's children. A target that is not a
        // direct child gives -1 and the function stops.
        int index = childrens.IndexOf(target.transform);

        if (-1 == index)
        {
            return 0;
        }

        // No scroll is done when the item height times its index is below the clip height. For
        // example, a height of 100 at index 3 gives 300, which is inside a clip height of 400.
        if (sv.panel && bound.size.y * index < sv.panel.finalClipRegion.w)
        {
            return 0;
        }

        // Both divisions are integer divisions before the casts. With index 7, 2 columns and 10
        // children, the value is 3 / 5 = 0.6. SetDragAmount then moves only the vertical axis, to
        // 0.6, without a spring.
        float dragAmount = (float)(index / table.columns) / (float)(childrens.Count / table.columns);

        sv.SetDragAmount(0, dragAmount, false);
        return 0;
    }

    /// <summary>
    /// Returns two this_ids: the soul with the most stars, and the unequipped soul with the fewest
    /// stars among the rest. Fewer than two souls gives (0, 0).
    /// </summary>
    private static int lua_GetDragonSoulStarNumMinMaxThisIdForInherit(ILuaState luaState)
    {
        if (TSingleton<DragonSoulManager>.Me.DragonSoulData.Count < 2)
        {
            luaState.PushInteger(0);
            luaState.PushInteger(0);
            return 2;
        }

        ushort maxThisId = 0;
        ushort minThisId = 0;
        uint maxStarNum = 0;
        // minStarNum starts at 1000, so only souls with fewer stars than that can be picked.
        uint minStarNum = 1000;

        foreach (var it in TSingleton<DragonSoulManager>.Me.DragonSoulData.Values)
        {
            // The strict comparison keeps the first soul seen when several share the top star
            // count. Souls with 0 stars never become the maximum.
            if (it.StarNum > maxStarNum)
            {
                maxStarNum = it.StarNum;
                maxThisId = it.this_id;
            }
        }

        foreach (var it in TSingleton<DragonSoulManager>.Me.DragonSoulData.Values)
        {
            if (it.this_id == maxThisId)
                continue;
            if (it.IsEquiped)
                continue;
            if (it.StarNum < minStarNum)
            {
                minStarNum = it.StarNum;
                minThisId = it.this_id;
            }
        }

        // When both ids are still 0, or are equal, both are pushed as 0. A maximum with no
        // eligible minimum is still returned as (max, 0).
        if (maxThisId == minThisId)
        {
            maxThisId = 0;
            minThisId = 0;
        }

        luaState.PushInteger(maxThisId);
        luaState.PushInteger(minThisId);

        return 2;
    }

    private static int lua_GetDragonSoulInheritSelectGridByThisId(ILuaState luaState)
    {
        // A thisId of 0 means no soul, which matches the zeros returned by the previous function,
        // and it yields an empty path.
        int thisId = luaState.ToInteger(1);
        if (thisId == 0)
        {
            luaState.PushString("");
            return 1;
        }
        string path = DragonSoulInheritPanel.Me.GetDragonSoulInheritSelectGridByThisId(thisId);

        luaState.PushString(path);
        return 1;
    }

    private static int lua_GetFirstChargeSoulItemId(ILuaState luaState)
    {
        // Reads FirstChargeGift row 1. A missing row returns no values, while a row whose souls
        // are all absent from the common package returns 0.
        FirstChargeGift firstChargeSoul = RCD.FirstChargeGift(1);
        if (firstChargeSoul == null)
        {
            return 0;
        }

        uint id = 0;
        List<uint> soulIds = firstChargeSoul.AwardSoul;
        // The first AwardSoul id found in the common package wins, so list order decides the
        // result.
        for (int i = 0, count = soulIds.Count; i < count; i++)
        {
            if (TSingleton<ItemManager>.Me.GetItemByBaseId(soulIds[i], PackageSubType.PackageSubType_Common) != null)
            {
                id = soulIds[i];
                break;
            }
        }

        luaState.PushUnsigned(id);
        return 1;
    }

    private static int lua_FirstBattleUsingDragonPath(ILuaState luaState)
    {
        // Returns a path such as "DragonSoulView.DragonView_5" when DragonSoulId is 5. The result
        // is an empty string when the first-battle panel or its object is missing.
        if (FirstBattleGuidePanel.Me == null || null == FirstBattleGuidePanel.Me.gameObject)
        {
            luaState.PushString("");
            return 1;
        }

        luaState.PushString("DragonSoulView.DragonView_" + FirstBattleGuidePanel.Me.DragonSoulId);
        return 1;
    }

    private static int lua_GetFirstPurpleQualityEquip(ILuaState luaState)
    {
        // Pushes the unsigned id from NewPlayerGuideUtil unchanged. No guide-panel check is made.
        luaState.PushUnsigned(NewPlayerGuideUtil.GetFirstPurpleQualityEquipByRole());
        return 1;
    }
}
