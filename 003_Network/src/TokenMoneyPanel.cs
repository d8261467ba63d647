/*
 * Runs one exchange shop at a time, chosen by ShopType: six exchange slots, the player's balance
 * of that shop's currency, the refresh cost and a countdown to the next refresh.
 * ShowTokenMoneyPanel records the type, sends a shop-info request and loads the panel's resources
 * if it has no GameObject yet. FillShowInfo takes the server's reply; if the UI is not loaded it
 * parks the reply in m_cacheCmd, and WantShowPanel replays it once loading ends. OnEnable starts a
 * repeating 0.5-second timer whose ticks count down from the reply's time; ordinary shops
 * re-request when it runs out and adventure shops close. OnDisable stops the timer and resets the
 * type to None.
 */
using System;
using UnityEngine;

public class TokenMoneyPanel : PanelBase
{
    public static TokenMoneyPanel Me;

    /// <summary>
    /// Server reply that arrived before the panel's GameObject existed; WantShowPanel consumes it.
    /// </summary>
    private RetShopInfoByTypeClientCmd m_cacheCmd;   
    /// <summary>
    /// Selected shop; None means no shop is open. It gates FillShowInfo and the refresh button, and
    /// ShowTokenMoneyPanel skips a call that repeats it.
    /// </summary>
    private ShopType m_CurrentShopType;

    private string CurrTitle
    {
        get
        {
            // Adventure1..Adventure20 is tested as one enum range, so every adventure shop shares
            // one title. Types matched by no case get an empty title.
            if ((ShopType.ShopType_Adventure1 <= m_CurrentShopType)
                && (m_CurrentShopType <= ShopType.ShopType_Adventure20)
                )
            {
                return Localization.Get("Text_TokenMoneyTitle_Adventure");
            }
            switch (m_CurrentShopType)
            {
                case ShopType.ShopType_1v1:
                    return Localization.Get("Text_TokenMoneyTitle_1v1");
                case ShopType.ShopType_3v3:
                    return Localization.Get("Text_TokenMoneyTitle_3v3");
                case ShopType.ShopType_Honor:
                    return Localization.Get("Text_TokenMoneyTitle_acient");
                case ShopType.ShopType_DragonTower:
                    return Localization.Get("Text_TokenMoneyTitle_DragonTower");
                case ShopType.ShopType_Guild:
                    return Localization.Get("Text_TokenMoneyTitle_Guild");
                case ShopType.ShopType_Shadow:
                    return Localization.Get("Text_TokenMoneyTitle_robot");
                case ShopType.ShopType_Black:
                    return Localization.Get("Text_TokenMoneyTitle_BlackMarket");
                case ShopType.ShopType_Vip:
                    return Localization.Get("Text_TokenMoneyTitle_VIP");
                default:
                    return "";
            }
        }
    }

    public TokenMoneyPanel()
    {
        Me = this;    
    }     
    protected override void WantShowPanel()
    {
        // The base show is called directly because this class's own ShowPanel override does
        // nothing.
        base.ShowPanel();
        if (null != m_cacheCmd)
        {
            // The cache is cleared before FillShowInfo runs, because FillShowInfo may cache the
            // reply again if the GameObject is still missing, and clearing afterwards would drop
            // it.
            RetShopInfoByTypeClientCmd cacheCmd = m_cacheCmd;
            m_cacheCmd = null;
            FillShowInfo(cacheCmd);
        }
    }
    private UILabel m_PanelTitle;
    private UILabel m_RefreshTimeText;
    private GameObject m_TokenMoneyValueBg;
    private UISprite m_TokenMoneyIcon;
    private UILabel m_TokenMoneyValue;
    private GameObject m_RefreshCostValueBg;
    private UILabel m_RefreshCostValue;
    private GameObject m_ExchangeItemTable;
    protected override void OnPanelAttach()
    {
        IsNeedCullColliderEvent = true;
        IsNeedAdjustPanelDepth = true;
        base.OnPanelAttach();

        m_PanelTitle = CoreUtility.findGameObjectComponent<UILabel>(gameObject,"PanelTitle");
        
        GameObject RefreshBar = CoreUtility.findGameObject(gameObject, "RefreshBar");

        m_RefreshTimeText = CoreUtility.findGameObjectComponent<UILabel>(RefreshBar, "RefreshTimeText");

        m_TokenMoneyValueBg = CoreUtility.findGameObject(RefreshBar, "TokenMoneyValueBg");
        m_TokenMoneyIcon = CoreUtility.findGameObjectComponentX<UISprite>(m_TokenMoneyValueBg, "TokenMoneyIcon");
        m_TokenMoneyValue = CoreUtility.findGameObjectComponentX<UILabel>(m_TokenMoneyValueBg, "TokenMoneyValue");

        m_RefreshCostValueBg = CoreUtility.findGameObject(RefreshBar, "RefreshCostValueBg");
        m_RefreshCostValue = CoreUtility.findGameObjectComponentX<UILabel>(m_RefreshCostValueBg, "RefreshCostValue");
        
        m_ExchangeItemTable = CoreUtility.findGameObject(gameObject.gameObject, "ExchangeItemTable");

        // The true argument includes inactive children. Each grid agent gets one UIItemGrid that
        // copies the agent's settings, and clicking an item shows its tooltip.
        UIItemGridAgent[] gridAgents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);

        foreach (UIItemGridAgent agent in gridAgents)
        {
            UIItemGrid itemGrid = agent.gameObject.AttachUniqueComponent<UIItemGrid>();
            if (itemGrid)
            {
                itemGrid.CopyFromAgent();
                itemGrid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;      
            }          
        }
    }

    private string CurrentTokenMoneyIcon
    {
        get
        {
            // The enum's integer value indexes shop_define.CurrencyName, so that table needs an
            // entry at the index of every shop type shown here.
            return shop_define.CurrencyName[(int)m_CurrentShopType];
        }
    }

    private float m_LastUpdateRefreshTime;
    public override void OnEnable()
    {
        base.OnEnable();
        
        // The countdown ticks every 0.5 s while the panel is enabled; OnDisable removes it.
        UtilGlobalTimer._AddTimer(0.5f, OnTimerRefreshTime, true);
        
        m_PanelTitle.text = CurrTitle;

        bool bShowRefreshCost = true;
        bool bShowTokenMoney = true;

        // Black market and adventure shops hide both the refresh cost and the balance. The VIP
        // shop hides only the balance.
        if (m_CurrentShopType == ShopType.ShopType_Black)
        {
            bShowRefreshCost = false;
            bShowTokenMoney = false;
        }
        if (m_CurrentShopType == ShopType.ShopType_Vip)
        { 
            bShowTokenMoney = false;
        }
        if ((ShopType.ShopType_Adventure1 <= m_CurrentShopType)
            && (m_CurrentShopType <= ShopType.ShopType_Adventure20)
            )
        {
            bShowRefreshCost = false;
            bShowTokenMoney = false;
        }

        m_RefreshCostValueBg.SetActive(bShowRefreshCost);
        m_TokenMoneyValueBg.SetActive(bShowTokenMoney);
    }
    public override void OnDisable()
    {
        // Resetting to None lets a later ShowTokenMoneyPanel for the same shop go through, and
        // makes FillShowInfo ignore replies that arrive after closing. Zeroing the timing fields
        // means a tick before the next reply sees no time left.
        m_CurrentShopType = ShopType.None;
        base.OnDisable();

        UtilGlobalTimer._RemoveTimer(OnTimerRefreshTime);

        m_LastLeftRefreshTime = 0;
        m_LastUpdateRefreshTime = 0;
    }

    private float m_LastLeftRefreshTime = -1;

    /// <summary>
    /// Remaining seconds are the time in the last reply minus the real time since it arrived. For
    /// example, with time 3725 and 5 s elapsed, leftKey is 3720 and the text reads 01:02:00. The
    /// int cast truncates toward zero, so a remaining time of -0.4 still counts as 0 and has not
    /// expired.
    /// </summary>
    private void OnTimerRefreshTime()
    {
        bool bIsAdventureShop = (ShopType.ShopType_Adventure1 <= m_CurrentShopType)
            && (m_CurrentShopType <= ShopType.ShopType_Adventure20);

        float time = Time.realtimeSinceStartup;
        float deltTime = time - m_LastUpdateRefreshTime;
        int leftKey = (int)(m_LastLeftRefreshTime - deltTime);

        // Once the time runs out, an adventure shop clears the text and closes itself.
        if (leftKey < 0)
        { 
            if( bIsAdventureShop ) 
            {
                m_RefreshTimeText.text = "";
                ClosePanel();
                return;
            }
            else
            {
                // Only a real positive countdown triggers a new request. Setting
                // m_LastLeftRefreshTime to -1 keeps later ticks at 00:00:00 without sending again
                // every 0.5 s, until FillShowInfo stores fresh values.
                if (m_LastLeftRefreshTime > 0)
                {
                    RequestCurrentShopInfo();
                }
                leftKey = 0;
                m_LastLeftRefreshTime = -1;
            }
        }

        int hour = leftKey / 3600;
        int min = (leftKey - hour * 3600) / 60;
        int second = leftKey % 60;
        string formatString = hour.ToString("D2") + ":" + min.ToString("D2") + ":" + second.ToString("D2");

        if (bIsAdventureShop)
        {          
            m_RefreshTimeText.text = Localization.Get("Text_TokenMoney_AdventureLeftTime") + "  " + formatString;
        }
        else
        {
            m_RefreshTimeText.text = Localization.Get("Guild_NextRfreshTime2") + "  " + formatString;
        }
    }     
    /// <summary>
    /// Intentionally empty: the panel is shown only through base.ShowPanel once shop data is
    /// available. Callers open it through ShowTokenMoneyPanel or ShowPanelSubPage.
    /// </summary>
    public override void ShowPanel()
    {

    }
    public override void ShowPanelSubPage(int subPage)
    {
        // The sub-page number is cast straight to ShopType, so it must be a ShopType value.
        ShowTokenMoneyPanel((ShopType)subPage);
    }
    public void ShowTokenMoneyPanel_1vs1()
    {
        ShowTokenMoneyPanel(ShopType.ShopType_1v1);
    }
    public void ShowTokenMoneyPanel_3vs3()
    {
        ShowTokenMoneyPanel(ShopType.ShopType_3v3);
    }
    public void ShowTokenMoneyPanel_guild()
    {
        ShowTokenMoneyPanel(ShopType.ShopType_Guild);
    }
    public void ShowTokenMoneyPanel_ancient_battle_field()
    {
        ShowTokenMoneyPanel(ShopType.ShopType_Honor);
    }
    public void ShowTokenMoneyPanel_magic_tower()
    {
        ShowTokenMoneyPanel(ShopType.ShopType_DragonTower);
    }
    public void ShowTokenMoneyPanel_robot()
    {
        ShowTokenMoneyPanel(ShopType.ShopType_Shadow);
    }
    public void ShowTokenMoneyPanel_BlackMarket()
    {
        // Outside the configured black-market time windows the call does nothing.
        if (!isBlackMarketOpening)
        {
            return;
        }

        ShowTokenMoneyPanel(ShopType.ShopType_Black);
    }
    public void ShowTokenMoneyPanel_QiYuMarket()
    {        
        // If no adventure shop is active this passes None, which records None and sends no
        // request.
        ShowTokenMoneyPanel(ValidAdventureShopType);
    }

    public void ShowTokenMoneyPanel_VIP()
    {
        // The VIP shop opens only if the VIP config for the player's VIP level allows it;
        // otherwise a broadcast message explains the limit.
        if (!RCD.Vip(VipPanel.Me.m_VipLevel).CanOpenVipShop)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Text_TokenMoney_VipLevelLimit") );            
            return;
        }
        
        ShowTokenMoneyPanel(ShopType.ShopType_Vip);
    }

    private void OnRefreshCostButtonClick()
    {
        if (m_CurrentShopType == ShopType.None)
        {            
            return;
        }

        RefreshShopItemByTypeClientCmd cmdData = new RefreshShopItemByTypeClientCmd();
        // The shop type travels as a byte. No local check is made on the refresh cost.
        cmdData.type = (byte)m_CurrentShopType;
        Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REFRESH_SHOP_ITEM_BY_TYPE_CLIENT_C, cmdData);
    }
    private void OnExchangeButtonClick(GameObject obj)
    { 
        if ( null == obj || null == obj.transform.parent )
        {
            return;
        }

        // The exchange button's parent is the slot object that carries the user data written by
        // SetExchangeItemGrid.
        TokenMoneyItem_UserData userdata = obj.transform.parent.GetComponent<TokenMoneyItem_UserData>();
        if (null == userdata)
        {
            return;
        }

        if (userdata.BoolValue)//已经兑换过
        {            
            return;
        }

        // The slot's price, stored in LongValue, is compared against the balance of this shop's
        // currency kind, and nothing is sent if the player cannot afford it.
        ulong hasMoney = TSingleton<ItemManager>.Me.GetMoney(shop_define.CurrencyMoneyKind[(int)m_CurrentShopType]);
        if ((ulong)userdata.LongValue > hasMoney)
        {            
            return;
        }

        //道具数量过多不能兑换
        uint itemAddNum = userdata.ItemNum;
        ItemDataEntry entry = RCD.ItemDataEntry(userdata.ItemBaseId);
        // Items whose MaxNumber is above 1 need a single bag slot. Other items need one slot per
        // unit; for example, 3 of them need 3 empty slots.
        if(null != entry && entry.MaxNumber > 1)
        {
            itemAddNum = 1;
        }

        if (itemAddNum > TSingleton<ItemManager>.Me.PackageLastEmptyNum)
        {
            if (BroadcastPanel.Me)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Key_ExchangeTips1"));
            }            
            return;
        }

        BuyItemByTypeClientCmd cmdData = new BuyItemByTypeClientCmd();
        cmdData.type = (byte)m_CurrentShopType;
        // Slots are numbered from 0 locally but sent from 1, so slot 0 is sent as index 1.
        cmdData.index = (uint)userdata.IntValue + 1;
        Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.BUY_ITEM_BY_TYPE_CLIENTCMD_C, cmdData);  
    }
    private void SetExchangeItemGrid(int idx, uint item_base_id, uint num, bool exchanged, uint exchangeValue)
    {
        GameObject gridObj = CoreUtility.findGameObject(m_ExchangeItemTable, "ExchangeItemGrid_" + idx);
        if( null == gridObj )
        {
            return;
        }

        // User data is written before the item config lookup. If the config is missing, the slot
        // keeps its new price and flags but its visuals are not refreshed.
        TokenMoneyItem_UserData userdata = gridObj.AttachUniqueComponent<TokenMoneyItem_UserData>();
        userdata.IntValue = idx;
        userdata.BoolValue = exchanged;
        userdata.LongValue = exchangeValue;
        userdata.ItemBaseId = item_base_id;
        userdata.ItemNum = num;

        ItemDataEntry baseInfo = RCD.ItemDataEntry(item_base_id);
        if( null == baseInfo )
        {
            return;
        }
        
        //item       
        UIItemGrid itemGrid = CoreUtility.findGameObjectComponent<UIItemGrid>(gridObj,"Item");
        if( itemGrid )
        {
            itemGrid.Clean();
            ClientItemData clientItem = ItemUtil.GetSharedTempItem(item_base_id);

            if( null != clientItem )
            {
                itemGrid.SetGridItem(clientItem);
                itemGrid.SetCount(num);
                string color = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)clientItem.ClientData.Quality);
                // Names of white-quality items are drawn in [4C4C4C] instead of white.
                if ("[FFFFFF]" == color)
                    color = "[4C4C4C]";
                CoreUtility.findGameObject(gridObj, "ItemName").GetComponent<UILabel>().text = color + clientItem.ClientData.Name;
            }            
        }
        //icon
        CoreUtility.findGameObjectComponent<UISprite>(gridObj, "TokenMoneyIcon").spriteName = CurrentTokenMoneyIcon;
        //value
        CoreUtility.findGameObjectComponent<UILabel>(gridObj, "TokenMoneyExchangeValue").text = (exchangeValue).ToString();
        //gray
        CoreUtility.findGameObject(gridObj, "ExchangeButton").SetActive(!exchanged);
        CoreUtility.findGameObject(gridObj, "CanNotExchangeButton").SetActive(exchanged);
    }
    
    public void ShowTokenMoneyPanel(ShopType shopType)
    {
        // Asking again for the shop already selected does nothing; OnDisable resets the selection
        // so a closed panel can be reopened.
        if( shopType == m_CurrentShopType )
        {
            return;
        }
       
        m_CurrentShopType = shopType;
        if (ShopType.None == m_CurrentShopType)
        {            
            return;
        }
        // The request is sent before the resources load. Its reply is handled by FillShowInfo's
        // cache path if the UI is not ready yet.
        RequestCurrentShopInfo();

        if (null == gameObject)
        {
            RequestLoadPanelResource();
        }
    }
        
    private void RequestCurrentShopInfo()
    {
        GetShopInfoByTypeClientCmd cmdData = new GetShopInfoByTypeClientCmd();
        cmdData.type = (byte)m_CurrentShopType;
        Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.GET_SHOP_INFO_BY_TYPE_CLIENTCMD_C, cmdData);
    }

    public void FillShowInfo(RetShopInfoByTypeClientCmd cmd)
    {

        if(ShopType.None == m_CurrentShopType)
        {           
            return;
        }
        
        // Called before the GameObject check so the show starts even when the reply has to be
        // cached.
        base.ShowPanel();
             
        if (null == gameObject)
        {
            m_cacheCmd = cmd;
            return;
        }

        
        // Together these two fields set the starting point of the OnTimerRefreshTime countdown.
        m_LastUpdateRefreshTime = Time.realtimeSinceStartup;
        m_LastLeftRefreshTime = cmd.time;
        
        m_TokenMoneyIcon.spriteName = CurrentTokenMoneyIcon;
        MoneyKind kind = shop_define.CurrencyMoneyKind[(int)m_CurrentShopType];
        ulong hasMoney = TSingleton<ItemManager>.Me.GetMoney(kind);
        m_TokenMoneyValue.text = hasMoney.ToString();

        // Bit i of got_flag marks slot i as exchanged; for example, got_flag 5 (binary 101) marks
        // slots 0 and 2. The reply's arrays need at least six entries.
        for (int i = 0; i < 6; ++i )
        {
            bool bExchanged = (0 != (cmd.got_flag & (1 << i)));
            SetExchangeItemGrid(i, cmd.item_id[i], cmd.item_num[i], bExchanged, cmd.price[i]);
        }      
        
        ShopConfig shopCfg = RCD.SelectTopList<ushort, ShopConfig>((ushort)m_CurrentShopType, "Type");
        // If no ShopConfig row matches this type, the refresh cost shows 0.
        m_RefreshCostValue.text = (shopCfg == null) ? "0" : shopCfg.FreshStone.ToString();

        if ((ShopType.ShopType_Adventure1 <= m_CurrentShopType)
            && (m_CurrentShopType <= ShopType.ShopType_Adventure20)
            )
        {
            // Adventure shops replace the server's time with the locally computed remaining
            // lifetime, so their countdown ends when the shop disappears and the panel closes.
            m_LastLeftRefreshTime = (int)(ValidAdventureShopLeftTime);
        }
    }

    static public bool isBlackMarketOpening
    {
        get
        {
            DateTime now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();

            string openTimeRange = RCD.Some().BlackMarketOpenTimeRange;
            // The config holds time windows separated by ';', each written as start '=' end.
            // Pieces that do not split into exactly two parts, or that fail to parse, are skipped.
            // An empty config gives false.
            string[] timeRanges = openTimeRange.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach(string rangeString in timeRanges)
            {
                string[] rangePair = rangeString.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                if(null != rangePair && rangePair.Length == 2)
                {
                    DateTime start;
                    DateTime end;
                    if( TimeStringUtil.TryParseExact(rangePair[0], out start) )
                    {
                        if( TimeStringUtil.TryParseExact(rangePair[1], out end) )
                        {
                            // Both ends are exclusive, so server time equal to a start or end
                            // counts as closed.
                            if( start < now && now < end )
                            {
                                return true;
                            }
                        }
                    }
                }
            }            
           
            return false;           
        }
    }

    static public ShopType ValidAdventureShopType
    {
        get
        {
            MainPlayerLogicDataSetComponent MainPlayerLogicDataSet = EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent>();
            if (null == MainPlayerLogicDataSet)
            {
                return ShopType.None;
            }
            
            ulong now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTimeInSec();
            uint level = MainPlayerLogicDataSet.GetValueT<uint>("Level", (uint)0);

            // An entry applies when the player's level is at least AppearLevel and below
            // DisapperLevel, and fewer than HoldTime seconds have passed since the player reached
            // AppearLevel. The first such entry in the dictionary's enumeration wins, and its id
            // is cast to ShopType.
            foreach (QiYuShangDian entry in RCD.m_QiYuShangDian.Values)
            {
                if( entry.AppearLevel <= level && level < entry.DisapperLevel )
                {
                    ulong movePassedTime = (ulong)(now - MainPlayerLogicDataSet.getLevelUpTime(entry.AppearLevel));
                    if( movePassedTime < entry.HoldTime)
                    {
                        return (ShopType)(entry.id);
                    }
                }
            }
            
            return ShopType.None;
        }
    }

    static public uint ValidAdventureShopLeftTime
    {
        get
        {
            MainPlayerLogicDataSetComponent MainPlayerLogicDataSet = EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent>();
            if (null == MainPlayerLogicDataSet)
            {
                return  0;
            }
            
            ulong now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTimeInSec();
            uint level = MainPlayerLogicDataSet.GetValueT<uint>("Level", (uint)0);

            // Uses the same matching as ValidAdventureShopType, so it measures the same entry. For
            // example, with HoldTime 3600 and the level reached 600 s ago, it returns 3000. It
            // returns 0 when nothing matches.
            foreach (QiYuShangDian entry in RCD.m_QiYuShangDian.Values)
            {
                if( entry.AppearLevel <= level && level < entry.DisapperLevel )
                {
                    ulong movePassedTime = (ulong)(now - MainPlayerLogicDataSet.getLevelUpTime(entry.AppearLevel));
                    if( movePassedTime < entry.HoldTime)
                    {
                        return (uint)(entry.HoldTime - movePassedTime);
                    }
                }
            }
            return 0;
        }
    }
}
