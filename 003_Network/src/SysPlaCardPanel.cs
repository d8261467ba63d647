/*
 * A panel that lists system announcements and shows the text of the selected one. Each ShowPanel
 * rebuilds the list: it clones a hidden item template under the table for every configured
 * announcement whose time window contains the current server time, in ascending ID order, then
 * selects the first row. A click on a row swaps the highlight and the content text. A flag set by
 * the login-enter event lets CheckFirstTimeShow open the panel automatically once per login.
 * OnPanelAttach must run first, because it finds the table, template, label and scroll view that
 * the rest of the code uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SysPlaCardPanel : PanelBase
{
    /// <summary>
    /// The numbers match the ShowTimeType values that CheckIfShowItem compares against, but that
    /// method tests raw integers rather than these members.
    /// </summary>
    private enum ShowType
    {
        None, //不显示
        ShowAsDay=1, //显示日期：每天几点几分~几点几分
        ShowAsWeek=2, //显示星期格式：1 02:00~1 03:30
        ShowAsFullDateTime=3, //显示完整日期： 2016-02-21 02:00:00 ~ 2016-02-28 02:00:00
    }

    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed panel.
    /// </summary>
    public static SysPlaCardPanel Me = null;

    private UITable m_ChooseTabCtrl = null;
    private GameObject m_ItemTemplateSprt = null;
    private UILabel m_ContLab = null;
    private UIScrollView m_contScrollView = null;

    private Dictionary<ushort, SysPlacardCfg> m_SysPlacardCfgDict = null;
    /// <summary>
    /// Holds the cloned rows in the same order as the visible IDs, so index 0 is the default
    /// selection.
    /// </summary>
    private List<GameObject> m_ItemObjList = new List<GameObject>();
    /// <summary>
    /// True until the panel is shown, and set back to true on each login-enter event;
    /// CheckFirstTimeShow reads it so the panel opens at most once per login.
    /// </summary>
    private bool m_bIsFirstTime = true;

    public bool IsFirstTime
    {
        get
        {
            return m_bIsFirstTime;
        }
    }

    public SysPlaCardPanel()
    {
        Me = this;

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.LoginHandler_Enter, OnReset);
    }

    /// <summary>
    /// Each lookup returns early when its child is missing, which leaves the later fields null.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = false;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        m_ItemObjList.Clear();

        m_ChooseTabCtrl = CoreUtility.findGameObjectComponent<UITable>(gameObject, "ChooseTab");
        if (m_ChooseTabCtrl == null)
            return;

        m_ItemTemplateSprt = CoreUtility.findGameObject(gameObject, "ItemSprt");
        if (m_ItemTemplateSprt == null)
            return;
        // The template stays inactive so that only its active clones appear in the table.
        m_ItemTemplateSprt.SetActive(false);

        m_ContLab = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "ContLab");
        if (m_ContLab == null)
            return;

        m_ContLab.text = "";

        m_contScrollView = CoreUtility.findGameObjectComponent<UIScrollView>(gameObject, "ContPanel_1");
        if (m_contScrollView == null)
            return;
    }

    void ResetContentList()
    {
        //删除之前已添加的通告条目
        foreach (GameObject item in m_ItemObjList)
        {
            // Destroy only takes effect at the end of the frame, so the old row is detached first
            // and no longer sits under the table meanwhile.
            item.transform.SetParent(null);
            UnityEngine.Object.Destroy(item);
        }
        m_ItemObjList.Clear();

        //重新找到已经Replace的通告
        m_SysPlacardCfgDict = RCD.GetSysPlacardCfg_Dict();
        // With no config entries the list stays empty and the content label keeps the empty text
        // that ShowPanel set.
        if (m_SysPlacardCfgDict.Count <= 0)
            return;

        //重新生成通告列表
        int iCfgCount = m_SysPlacardCfgDict.Count;
        ushort[] SysPlacardIDList = new ushort[iCfgCount];
        m_SysPlacardCfgDict.Keys.CopyTo(SysPlacardIDList, 0);
        List<ushort> SyssPlacardIDList = new List<ushort>(SysPlacardIDList);
        // Sorting gives a fixed display order: keys {5, 2, 9} become rows 2, 5, 9.
        SyssPlacardIDList.Sort();

        var showIdLst = new List<ushort>();
        for (int i = 0; i < iCfgCount; i++)
        {
            if (m_ItemTemplateSprt == null)
                continue;

            int iID = SyssPlacardIDList[i];
            SysPlacardCfg cfgParam = RCD.GetSysPlacardCfg((ushort)iID);
            bool bShowItem = CheckIfShowItem(cfgParam);
            if(bShowItem)
            {
                showIdLst.Add(cfgParam.Id);

                GameObject chooseItemObj = NGUITools.AddChild(m_ChooseTabCtrl.gameObject, m_ItemTemplateSprt);
                chooseItemObj.SetActive(true);
                m_ItemObjList.Add(chooseItemObj);
                // The suffix is the index among all sorted IDs, not among the visible rows, so
                // names can skip numbers, e.g. ChooseItem_0 then ChooseItem_2 when the entry at
                // index 1 is hidden.
                chooseItemObj.name = "ChooseItem_" + i.ToString();

                UILabel itemTitleLabCtrl = CoreUtility.findGameObjectComponent<UILabel>(chooseItemObj, "ItemTitleLab");
                UILabel itemNameLabCtrl = CoreUtility.findGameObjectComponent<UILabel>(chooseItemObj, "ItemNameLab");
                NGUIX_UIUserData itemUserData = chooseItemObj.GetComponent<NGUIX_UIUserData>();

                UISprite itemBgSprtCtrl = CoreUtility.findGameObjectComponent<UISprite>(chooseItemObj, "TypeSpr");
                
                // The ID is stored on the row so that OnChooseItemClick_Event can look its config
                // up again.
                itemUserData.IntValue = cfgParam.Id;
                itemTitleLabCtrl.text = cfgParam.ItemTitle;
                itemNameLabCtrl.text = cfgParam.ItemName;
                itemBgSprtCtrl.spriteName = cfgParam.ItemBgImgName;
            }
        }

        // showIdLst and m_ItemObjList are filled together, so the first visible ID belongs to
        // m_ItemObjList[0].
        if(iCfgCount > 0 && showIdLst.Count > 0)
        {
            //默认选中第1项
            ushort iDefaultShowID = showIdLst[0];
            SysPlacardCfg CfgDefault = RCD.GetSysPlacardCfg(iDefaultShowID);
            m_ContLab.text = CfgDefault.Conts;
            clearItemSelectedState();
            changeItemChooseState(m_ItemObjList[0]);
        }
    }

    private void OnReset(object arg)
    {
        m_bIsFirstTime = true;
    }

    public override void ShowPanel()
    {
        // Cleared before showing so that a later CheckFirstTimeShow does not reopen the panel
        // during this login.
        m_bIsFirstTime = false;

        base.ShowPanel();

        if (null == gameObject)
            return;

        m_ContLab.text = "";
        ResetContentList();
    }

    bool CheckIfShowItem(SysPlacardCfg cfgParam)
    {
        try
        {
            DateTime serverTime = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();

            // Type 0 never shows; types other than 1, 2 and 3 also end in the final return false.
            if(cfgParam.ShowTimeType == 0)
            {
                //Never show
                return false;
            }

            // Empty pieces are dropped, so "19:00~" gives one part and is rejected by the length
            // check.
            string[] showTimeStrArr = cfgParam.ShowTimeRange.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
            if (showTimeStrArr == null || showTimeStrArr.Length != 2)
            {
                //时间配置格式错误
                return false;
            }

            if(1 == cfgParam.ShowTimeType)
            {
                //判断是否在指定的时间范围内
                //格式：每天几点几分~几点几分
                //如："19:00~19:30"

                TimeSpan beginTimeOfDay, endTimeOfDay;
                if (!TimeSpan.TryParse(showTimeStrArr[0], out beginTimeOfDay)
                    || !TimeSpan.TryParse(showTimeStrArr[1], out endTimeOfDay))
                {
                    //时间配置格式错误
                    return false;
                }

                TimeSpan nowTimeOfDay = serverTime.TimeOfDay;
                // Both bounds are exclusive and no day wrap is handled: with "19:00~19:30",
                // 19:00:00 exactly is hidden, and a range like "23:00~01:00" never matches.
                return (beginTimeOfDay < nowTimeOfDay && nowTimeOfDay < endTimeOfDay);
            }
            else if(2 == cfgParam.ShowTimeType)
            {
                //判断是否在指定的时间范围内
                //格式：周几 几点几分~周几 几点几分
                //如："1 02:30~7 02:30"

                DateTime beginWeekTime, endWeekTime;
                // Only the Day of each parsed value is used, and it holds the weekday number 1–7
                // from the config.
                if (!DateTime.TryParseExact(showTimeStrArr[0], "d HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out beginWeekTime)
                    || !DateTime.TryParseExact(showTimeStrArr[1], "d HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out endWeekTime))
                {
                    //时间配置格式错误
                    return false;
                }

                // DayOfWeek gives Sunday as 0, so it is mapped to 7 to get Monday=1 … Sunday=7, as
                // the config uses.
                int nowDayOfWeek = (int)serverTime.DayOfWeek;
                if (nowDayOfWeek == (int)(DayOfWeek.Sunday))
                {
                    nowDayOfWeek = 7;
                }
                //判断今天是否是在有效天数内
                if (nowDayOfWeek < beginWeekTime.Day || nowDayOfWeek > endWeekTime.Day)
                {
                    return false;
                }

                // The time of day is checked only on the first and last days. With "1 02:30~7
                // 02:30", Wednesday 10:00 is day 3, inside 1..7 and not a boundary day, so it
                // shows.
                TimeSpan nowTimeOfDay = serverTime.TimeOfDay;
                TimeSpan beginTimeOfDay = beginWeekTime.TimeOfDay;
                TimeSpan endTimeOfDay = endWeekTime.TimeOfDay;

                //今天就是开始的一天并时间没到
                if (nowDayOfWeek == beginWeekTime.Day && nowTimeOfDay < beginTimeOfDay)
                    return false;
                //今天就是结束的一天并时间已过
                if (nowDayOfWeek == endWeekTime.Day && nowTimeOfDay > endTimeOfDay)
                    return false;

                //在有效天数内
                return true;
            }
            else if(3 == cfgParam.ShowTimeType)
            {
                //判断是否在指定的时间范围内
                //格式：年-月-日 几点几分~年-月-日 几点几分
                //如："2016-03-02 02:00:00~2016-4-12 19:00:00"

                DateTime beginDateTime, endDateTime;
                // The window is exclusive at both ends, compared against server time.
                if (!TimeStringUtil.TryParseExact(showTimeStrArr[0], out beginDateTime) 
                    || !TimeStringUtil.TryParseExact(showTimeStrArr[1], out endDateTime))
                {
                    //时间配置格式错误
                    return false;
                }

                return (beginDateTime < serverTime && serverTime < endDateTime);
            }
        }
        catch(Exception ex)
        {
            // Any exception, such as the NullReferenceException from splitting a null
            // ShowTimeRange, is logged and the item is hidden.
            Debug.LogException(ex);
        }

        return false;
    }

    /// <summary>
    /// Puts every row back into the unselected look: the base sprite and a grey name label.
    /// </summary>
    void clearItemSelectedState()
    {
        if(m_ItemObjList.Count > 0)
        {
            UISprite spriteCtrl;
            UILabel labelCtrl;
            foreach (GameObject itemObj in m_ItemObjList)
            {
                spriteCtrl = itemObj.GetComponent<UISprite>();
                if (spriteCtrl != null)
                {
                    spriteCtrl.spriteName = "button_middle_03";
                }
                labelCtrl = CoreUtility.findGameObjectComponent<UILabel>(itemObj, "ItemNameLab");
                if (null != labelCtrl)
                {
                    labelCtrl.color = NGUIText.ParseColor("[4C4C4C]", 1);
                }
            }
        }
    }

    /// <summary>
    /// Gives one row the selected look: the highlight sprite and a white name label.
    /// </summary>
    void changeItemChooseState(GameObject gObjParam)
    {
        UISprite spriteCtrl = gObjParam.GetComponent<UISprite>();
        if (spriteCtrl != null)
        {
            spriteCtrl.spriteName = "button_middle_01";
        }
        UILabel labelCtrl = CoreUtility.findGameObjectComponent<UILabel>(gObjParam, "ItemNameLab");
        if (null != labelCtrl)
        {
            labelCtrl.color = NGUIText.ParseColor("[FFFFFF]", 1);
        }
    }

    public void CheckFirstTimeShow()
    {
        // Automatic opening happens only while the current map field is Rest.
        if (MapFieldType.Rest != RunHandler.CurrentMapFieldType)
            return;

        //新手特训还没播放
        if (TSingleton<SDOperaSystem>.Me.playingTimelineCount > 0)
            return;

        // The flag stays false after the first ShowPanel until the next login resets it.
        if (m_bIsFirstTime)
        {
            ShowPanel();
        }
    }

    /// <summary>
    /// Reads the config ID stored on the row in ResetContentList, shows that entry's text, and
    /// resets the scroll view so the new text starts from its beginning.
    /// </summary>
    void OnChooseItemClick_Event(GameObject gameObj)
    {
        clearItemSelectedState();
        changeItemChooseState(gameObj);

        CoreUtility.findGameObject(gameObj, "ContLab_1");
        NGUIX_UIUserData userDataCtrl = gameObj.GetComponent<NGUIX_UIUserData>();
        int iCfgID = userDataCtrl.IntValue;
        SysPlacardCfg cfgParam = RCD.GetSysPlacardCfg((ushort)iCfgID);

        m_ContLab.text = cfgParam.Conts;
        m_contScrollView.ResetPosition();
    }
}
