/*
 * Exposes panel and control operations of the NGUI-based interface to Lua as a library table built
 * by OpenLib. Every handler follows the Lua C-function convention: it reads its arguments from the
 * stack by position and returns how many results it pushed. Panels are found by name through
 * PanelManager.GetPanel, and controls by name through CoreUtility.findGameObjectX, which is given
 * the panel's GameObject as its starting point. When a lookup fails, setters do nothing and
 * queries push false or zeros, so Lua receives the same number of results either way. Arguments of
 * the wrong type raise Lua errors through the L_Check calls.
 */
using System;
using System.Reflection;
using UnityEngine;
using UniLua;

public static class GameUI_forlua
{
    /// <summary>
    /// Library name constant; OpenLib itself does not read it.
    /// </summary>
    public const string LIB_NAME = "gameui";

    public static int OpenLib(ILuaState luaState)
    {
        // Each pair maps the name Lua scripts call to its static handler, so renaming a left-hand
        // string breaks every script that still uses the old name.
        NameFuncPair[] array = new NameFuncPair[]
		{
			new NameFuncPair("ShowPanel",						        lua_ShowPanel),
			new NameFuncPair("ShowPanelSubPage",                        lua_ShowPanelSubPage),
            new NameFuncPair("IsPanelVisible",					        lua_IsPanelVisible),
			new NameFuncPair("ClosePanel",						        lua_ClosePanel),
			new NameFuncPair("IsControlExist",					        lua_IsControlExist),
			new NameFuncPair("CallPanelLuaFunction",		            lua_CallPanelLuaFunction),
            new NameFuncPair("CallPanelFunction",		                lua_CallPanelFunction),
			new NameFuncPair("IsPanelOpenFinished",		                lua_IsPanelOpenFinished),
			new NameFuncPair("SetControlActive",				        lua_SetControlActive),
			new NameFuncPair("SetControlComponentEnable",		        lua_SetControlComponentEnable),
			new NameFuncPair("IsControlActive",					        lua_IsControlActive),
			new NameFuncPair("IsControlComponentEnable",		        lua_IsControlComponentEnable),
			new NameFuncPair("SetControlLabelText",				        lua_SetControlLabelText),
			new NameFuncPair("SetControlSprite",				        lua_SetControlSprite),
			new NameFuncPair("SetControlProgressBarPercent",	        lua_SetControlProgressBarPercent),
			new NameFuncPair("SetControlUIScrollViewReposition", 	    lua_SetControlUIScrollViewReposition),
			new NameFuncPair("SetControlTableReposition",		        lua_SetControlTableReposition),
			new NameFuncPair("SetControlToggleValue",			        lua_SetControlToggleValue),
			new NameFuncPair("IsControlToggle",					        lua_IsControlToggle),
            new NameFuncPair("GetControlPosition",				        lua_GetControlPosition),
            new NameFuncPair("SetControlAlpha",				            lua_SetControlAlpha),
		};

        // L_NewLib creates a fresh table, fills it from the array and leaves it on top of the
        // stack.
        luaState.L_NewLib(array);

        // One result is returned to Lua: the library table just pushed.
        return 1;
    }

    //----------------------------------------------------------
    static int lua_ShowPanel(ILuaState luaState)
    {
        // L_CheckString raises a Lua argument error when argument 1 is missing or is neither a
        // string nor a number, so the lookup never receives a null name.
        string panel = luaState.L_CheckString(1);
        PanelBase _panel = PanelManager.GetPanel(panel);
        // Unity's object truth test is false both for null and for a destroyed panel, so an
        // unknown or destroyed panel name is ignored without any error.
        if (_panel) {
            _panel.ShowPanel();
        }
        // Setters like this push nothing, so returning 0 gives Lua no results.
        return 0;
    }

    static int lua_ShowPanelSubPage(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        // The sub-page index is passed straight to the panel; no range check happens here.
        int subpage = luaState.L_CheckInteger(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            _panel.ShowPanelSubPage(subpage);
        }
        return 0;
    }

    //----------------------------------------------------------
    static int lua_IsPanelVisible(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        PanelBase _panel = PanelManager.GetPanel(panel);
        // The && short-circuits, so a missing panel yields false without reading visible; exactly
        // one boolean is returned.
        luaState.PushBoolean(_panel && _panel.visible);
        return 1;
    }

    //----------------------------------------------------------
    static int lua_ClosePanel(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            _panel.ClosePanel();
        }
        return 0;
    }

    //----------------------------------------------------------
    static int lua_IsControlExist(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            // The control is looked up beneath this panel's GameObject; every control handler
            // below uses the same lookup.
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            luaState.PushBoolean(null!=_control);
            return 1;
        }
        // An unknown panel also reports false, so Lua cannot tell a missing panel from a missing
        // control.
        luaState.PushBoolean(false);
        return 1;
    }

    // 向一个panel发送消息（ NGUIX/UIPanelMessage.1Arg ）
    static int lua_CallPanelFunction(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string functionName = luaState.L_CheckString(2);

        // Unlike CallPanelLuaFunction, no panel lookup happens here, the message argument is
        // always null, and nothing is returned to Lua.
        NGUIX_UIPanelMessage.Send1(panel, functionName, null);

        return 0;
    }

    // 调用panel中相应的lua函数
    static int lua_CallPanelLuaFunction(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string functionName = luaState.L_CheckString(2);
        PanelBase p = PanelManager.GetPanel(panel);
        if (p == null) return 0;
        // GetMethod with a parameter-type array matches only a public method whose single
        // parameter is ILuaState, searched on the panel's runtime type so methods declared in a
        // subclass are found.
        MethodInfo method = p.GetType().GetMethod(functionName, new Type[] { typeof(ILuaState) });
        if (method == null) return 0;
        object result = null;
        try
        {
            // The invoked method works on this same Lua stack: it can read further arguments and
            // push values, and its return value is passed through as the result count.
            result = method.Invoke(p, new object[] { luaState });
            if (result == null) return 0;
            // For example, a method that pushes two values and returns 2 gives Lua two results; a
            // void method yields null and therefore 0.
            return Convert.ToInt32(result);
        }
        catch (System.Exception)
        {
            // Any failure, including the exception Invoke wraps around one thrown by the method,
            // ends with 0 results.
            return 0;
        }
    }

    //------------------------------------------------
    static int lua_IsPanelOpenFinished(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        PanelBase _panel = PanelManager.GetPanel(panel);
        // False for a missing panel as well as for one still opening.
        luaState.PushBoolean(_panel && _panel.IsOpenFinished);
        return 1;
    }

    //------------------------------------------------
    static int lua_SetControlActive(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                // ToBoolean follows Lua truth: nil, an omitted argument and false deactivate the
                // control, while any other value, including 0, activates it.
                bool active = luaState.ToBoolean(3);
                _control.SetActive(active);
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_SetControlComponentEnable(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                // The component name is checked only after panel and control are found, so a
                // missing argument 3 raises an error only when both exist.
                string component_name = luaState.L_CheckString(3);
                // GetComponent(string) looks the component up by type name, for example "UILabel";
                // the cast to Behaviour matters because only Behaviours have enabled, so
                // components such as Transform are left unchanged.
                Component _com = _control.GetComponent(component_name);
                Behaviour _b = _com as Behaviour;
                if (_b) {
                    // Argument 4 uses Lua truth, so omitting it disables the component.
                    bool active = luaState.ToBoolean(4);
                    _b.enabled = active;
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_IsControlActive(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        bool active = false;
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                // activeInHierarchy is false when any parent is inactive, so this can read false
                // right after SetControlActive(..., true) on a child of a hidden object.
                active = _control.activeInHierarchy;
            }
        }
        luaState.PushBoolean(active);
        return 1;
    }

    //------------------------------------------------
    static int lua_IsControlComponentEnable(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        bool active = false;
        if (_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                string component_name = luaState.L_CheckString(3);
                Component _com = _control.GetComponent(component_name);
                Behaviour _b = _com as Behaviour;
                if (_b) {
                    // isActiveAndEnabled also needs the GameObject to be active in the hierarchy,
                    // so it can read false while the enabled flag set by SetControlComponentEnable
                    // is true.
                    active = _b.isActiveAndEnabled;
                }
            }
        }
        luaState.PushBoolean(active);
        return 1;
    }

    //------------------------------------------------
    static int lua_SetControlLabelText(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UILabel uiLabel = _control.GetComponent<UILabel>();
                if (uiLabel) {
                    string text = luaState.L_CheckString(3);
                    // Argument 3 is a localization key; the label shows the text Localization.Get
                    // returns for it.
                    uiLabel.text = Localization.Get(text);
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_SetControlSprite(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if (_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UISprite sprite = _control.GetComponent<UISprite>();
                if (sprite) {
                    string atlasname = luaState.L_CheckString(3);
                    string texturename = luaState.L_CheckString(4);
                    // The atlas is replaced only when the name resolves; otherwise the sprite
                    // keeps its current atlas and the new sprite name is looked up there.
                    UIAtlas _uiatlas = PanelManager.GetAtlas(atlasname);
                    if (null != _uiatlas) {
                        sprite.atlas = _uiatlas;
                    }
                    sprite.spriteName = texturename;
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_SetControlProgressBarPercent(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UISlider progressbar = _control.GetComponent<UISlider>();
                if (progressbar) {
                    double value = luaState.L_CheckNumber(3);
                    // Lua numbers arrive as doubles and are narrowed to the float that
                    // UISlider.value takes.
                    progressbar.value = (float)value;
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_SetControlUIScrollViewReposition(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UIScrollView scrollView = _control.GetComponent<UIScrollView>();
                if (scrollView) {
                    // ResetPosition is called on the scroll view found on the control.
                    scrollView.ResetPosition();
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_SetControlTableReposition(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UITable _table = _control.GetComponent<UITable>();
                if (_table) {
                    // Reposition re-runs the table's layout of its children.
                    _table.Reposition();
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_SetControlToggleValue(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UIToggle toggle = _control.GetComponent<UIToggle>();
                if (toggle) {
                    bool value = luaState.ToBoolean(3);
                    // Lua truth again: nil or an omitted argument sets the toggle off.
                    toggle.value = value;
                }
            }
        }
        return 0;
    }

    //------------------------------------------------
    static int lua_IsControlToggle(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        bool value = false;
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                UIToggle toggle = _control.GetComponent<UIToggle>();
                if (toggle) {
                    // Stays false when the panel, the control or the UIToggle is missing.
                    value = toggle.value;
                }
            }
        }
        luaState.PushBoolean(value);
        return 1;
    }

    //------------------------------------------------
    static int lua_GetControlPosition(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        PanelBase _panel = PanelManager.GetPanel(panel);
        Vector3 _control_position = Vector3.zero;
        if(_panel) {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control) {
                // The position comes from NewPlayerGuideUtil.CalcControlPos, which defines its
                // coordinate space.
                _control_position = NewPlayerGuideUtil.CalcControlPos(_control.transform);
            }
        }

        // Three results x, y, z; a missing panel or control gives 0, 0, 0, the same as a control
        // placed exactly at the origin.
        luaState.PushNumber(_control_position.x);
        luaState.PushNumber(_control_position.y);
        luaState.PushNumber(_control_position.z);
        return 3;
    }

    static int lua_SetControlAlpha(ILuaState luaState)
    {
        string panel = luaState.L_CheckString(1);
        string control = luaState.L_CheckString(2);
        // Alpha is checked before any lookup, so a missing or non-numeric argument 3 raises an
        // error even for an unknown panel, unlike the other setters, which read their value only
        // after finding the control.
        float alpha = (float)luaState.L_CheckNumber(3);
        PanelBase _panel = PanelManager.GetPanel(panel);
        if (_panel)
        {
            GameObject _control = CoreUtility.findGameObjectX(_panel.gameObject, control);
            if (_control)
            {
                // UIWidget is NGUI's widget base type, so UILabel and UISprite components are also
                // picked up by this lookup.
                UIWidget widget = _control.GetComponent<UIWidget>();
                if (widget)
                {
                    widget.alpha = alpha;
                }
            }
        }
        return 0;
    }

}
