/*
 * Builds the star-stone purchase view of the VIP panel: a month card block driven by BuyStarStone
 * record 1, and a scrolling list cloned from a template grid with one entry per star-stone charge
 * record. Each buy button carries its product id in NGUIX_UIUserData. A purchase click sends that
 * id in an order-number request, and double-charge bits from the server light a marker on matching
 * entries. Month card data from VipPanel is turned into a remaining-day count shown on a label.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipSubPanel_BuyStarStone : SubPanelBase
{
    GameObject m_StoneGridObj;
    GameObject m_StoneParentObj;
    GameObject m_MonthCardObj;

    /// <summary>
    /// Remaining month card days shown to the player; 0 hides the label.
    /// </summary>
    uint m_month_card_left_day = 0;
    public bool IsRedVip = false;

    public override void Awake()
    {
        base.Awake();

        m_StoneGridObj = CoreUtility.findGameObject(this.gameObject, "StoneGrid");
        m_StoneParentObj = CoreUtility.findGameObject(this.gameObject, "Parent");
        m_MonthCardObj = CoreUtility.findGameObject(this.gameObject, "MonthCard");
    }

    /// <summary>
    /// Reapplies the cached day count whenever the view becomes active.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        SetMonthCardLeftDay();
    }

    public void OnMonthCardInfo(MonthCardRecord record)
    {
        // A month_card_id of 0 means no active card.
        IsRedVip = (0 == record.month_card_id) ? false : true;
        if (IsRedVip)
        {
            System.DateTime now = TSingleton<Network.MsgDataHolder.TimeMsg>.Me.GetServerTime();
            System.DateTime monthCardEndTime = new System.DateTime();
            Util.GreenwichSecond_2_DataTime(record.month_card_end_time, ref monthCardEndTime);
            // Whole days until the card ends, plus one when the last reward was not claimed on
            // today's calendar date; for example, 5 days 3 hours left and nothing claimed today
            // shows 6.
            System.TimeSpan ts = monthCardEndTime - now;
            m_month_card_left_day = (uint)ts.Days;
            System.DateTime lastRetrieveTime = new System.DateTime();
            Util.GreenwichSecond_2_DataTime(record.month_card_last_got_time, ref lastRetrieveTime);
            if(lastRetrieveTime.Year != now.Year || lastRetrieveTime.Month != now.Month || lastRetrieveTime.Day != now.Day)
            {
                m_month_card_left_day += 1;
            }
        }
        else 
        {
            m_month_card_left_day = 0;
        }
        SetMonthCardLeftDay();
    }

    void SetMonthCardLeftDay()
    {
        UILabel leftDayTip = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "LeftDay");
        if (null == leftDayTip ) { return; }
        if (m_month_card_left_day == 0)
        {
            leftDayTip.gameObject.SetActive(false);
            return;
        }
        else
        {
            leftDayTip.gameObject.SetActive(true);
            leftDayTip.text = string.Format(Localization.Get("Vip_LeftDay"), m_month_card_left_day);
        }
    }

    public void OnShowBuyStarStone()
    {
        // The month card block is bound to record 1, and its buy button carries product id 1.
        BuyStarStone temp = RCD.BuyStarStone(1);
        if (temp != null)
        {
            UILabel price = CoreUtility.findGameObjectComponent<UILabel>(m_MonthCardObj, "Price");
            if (null != price)
            {
                price.text = temp.Price.ToString();
            }
            UILabel showStarStoneNum = CoreUtility.findGameObjectComponent<UILabel>(m_MonthCardObj, "StarStoneNum");
            if (null != showStarStoneNum)
            {
                string str = temp.FirstStarNum.ToString();
                // A non-zero extra amount is appended after a plus sign, so 60 with 6 extra shows
                // "60+6".
                if (temp.ExtendNum != 0)
                {
                    str += "+" + temp.ExtendNum.ToString();
                }
                showStarStoneNum.text = str;
            }
            UISprite showIcon = CoreUtility.findGameObjectComponent<UISprite>(m_MonthCardObj, "MoneyIcon");
            if (null != showIcon)
            {
                showIcon.spriteName = "diamond_0" + (temp.ShowIcon).ToString();
            }
            NGUIX_UIUserData userdata = CoreUtility.findGameObjectComponent<NGUIX_UIUserData>(m_MonthCardObj, "BuyButton");
            if (null != userdata)
            {
                userdata.IntValue = 1;
            }
        }
        // Existing clones are destroyed first so repeated showings do not stack duplicate entries;
        // the table and scroll view are reset after cloning.
        CoreUtility.DestroyAllChildrenImmediate(m_StoneParentObj);
        List<BuyStarStone> list = RCD.BuyStarStoneList((int)ChargeType.EChargeType_StarStone);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            BuyStarStone temp1 = list[i];
            GameObject obj = NGUITools.AddChild(m_StoneParentObj, m_StoneGridObj);
            SetStoneGridData(obj, temp1);
        }
        m_StoneParentObj.GetComponent<UITable>().Reposition();
        CoreUtility.findGameObject(this.gameObject, "Panel").GetComponent<UIScrollView>().ResetPosition();
    }

    void SetStoneGridData(GameObject obj, BuyStarStone bss)
    {
        if (null == obj || bss == null)
        {
            return;
        }
        obj.SetActive(true);
        UILabel price = CoreUtility.findGameObjectComponent<UILabel>(obj, "Price");
        if (null != price)
        {
            price.text = bss.Price.ToString();
        }
        UILabel showStarStoneNum = CoreUtility.findGameObjectComponent<UILabel>(obj, "StarStoneNum");
        if (null != showStarStoneNum)
        {
            string str = bss.FirstStarNum.ToString();
            if (bss.ExtendNum != 0)
            {
                str += "+" + bss.ExtendNum.ToString();
            }
            showStarStoneNum.text = str;
        }
        NGUIX_UIUserData userdata = obj.GetComponentInChildren<NGUIX_UIUserData>();
        if (null != userdata)
        {
            // The record Id is the product id used for purchase and for the double-charge bit
            // test.
            userdata.IntValue = (int)(bss.Id);
        }
        UISprite showIcon = CoreUtility.findGameObjectComponent<UISprite>(obj, "MoneyIcon");
        if (null != showIcon)
        {
            showIcon.spriteName = "diamond_0" + (bss.ShowIcon).ToString();
        }
        UITable table = CoreUtility.findGameObjectComponent<UITable>(obj, "Table");
        if (null != table)
        {
            table.Reposition();
        }
    }

    /// <summary>
    /// Sends an order-number request for the product id stored on the clicked button; buttons
    /// without user data send nothing.
    /// </summary>
    void OnBuyThisStarStone(GameObject obj)
    {
        NGUIX_UIUserData userData = obj.GetComponent<NGUIX_UIUserData>();
        if (null != userData)
        {
            Debug.Log("GetChargeOrderNumber");
            GetChargeOrderNumber cmd = new GetChargeOrderNumber();
            cmd.product_id = (uint)userData.IntValue;
            Network.Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C, cmd);
        }
    }

    public void SetDoubleChargeFlag(FirstChargeFlagCommand cmd)
    {
        NGUIX_UIUserData[] userDatas = m_StoneParentObj.GetComponentsInChildren<NGUIX_UIUserData>();
        int totalCount = userDatas.Length;
        for (int i = 0; i < totalCount; i++)
        {
            // The double marker is looked up under the button's parent, which is the cloned grid
            // entry.
            GameObject buyGridObj = userDatas[i].gameObject.transform.parent.gameObject;
            if (null == buyGridObj) continue;

            GameObject doubleSprite = CoreUtility.findGameObject(buyGridObj, "DoubleSprite");
            if (null != doubleSprite)
            {
                // Product id n tests bit n - 1 of first_charge_double_bits; for example, id 3
                // tests bit value 4.
                bool bSet = (0 == ((long)cmd.first_charge_double_bits & (1 << (userDatas[i].IntValue - 1)))) ? false : true;
                doubleSprite.SetActive(bSet);
            }
        }
    }
}
