/*
 * Fills a first-recharge offer panel from row 1 of the FirstCharge1Record table and turns its two
 * buy buttons into charge-order requests. SetContent drives the display: it shows the player's
 * equipped dragon soul, picks which gift dragon soul to show from that soul's group, fills three
 * extra reward grids and labels both purchase options. SetContent stores the two product ids in
 * CommonStoneId and RedStoneId, which the buy-option labels and both click handlers read
 * afterwards, so it must run first. It runs once on attach and again on every enable.
 */
using UnityEngine;
using Network;


public class FirstCharge1Panel : PanelBase
{
    public static FirstCharge1Panel Me;

    /// <summary>
    /// Product ids of the two purchase options. They are copied from the record in SetContent and
    /// read by SetCommonBuy, SetRedStoneBuy and the two click handlers.
    /// </summary>
    private uint CommonStoneId;
    private uint RedStoneId;

    public FirstCharge1Panel()
    {
        Me = this;
    }
    
    protected override void OnPanelAttach()
    {
        // The three flags are assigned before base.OnPanelAttach runs, so they are already in
        // place during that call.
        IsNeedAdjustPanelDepth = true;
        IsNeedShowPanelEffect = true;
        IsNeedShowPlayerCurrency = false;
        
        base.OnPanelAttach();

        // Passing true also collects agents on inactive children. Each agent's object gets a
        // single UIItemGrid that copies the agent's settings and shows tips on click. SetContent
        // runs after this loop because SetExteraItem looks up UIItemGrid components, which exist
        // on agent objects only once the loop has added them.
        UIItemGridAgent[] agentArray = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach ( UIItemGridAgent agent in agentArray )
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
            grid.CopyFromAgent();
            grid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        }
        SetContent();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        SetContent();
    }

    private void SetContent()
    {
        FirstCharge1Record record = RCD.SelectDic<int, FirstCharge1Record>(1);

        CommonStoneId = record.CommonBuyStarStone;
        RedStoneId = record.RedBuyStarStone;

        // The group of the equipped dragon soul picks the gift: group 2 uses GiftDragonSoulId2,
        // group 3 uses GiftDragonSoulId3, and any other value, including the 0 returned when
        // nothing is equipped, keeps GiftDragonSoulId1.
        ushort grow = SetMyDragonSoul(record.MyFinalAttackPower);
         
        string giftDragenSoulId = record.GiftDragonSoulId1;
        switch (grow)
        {
            case 2:
                giftDragenSoulId = record.GiftDragonSoulId2;
                break;
            case 3:
                giftDragenSoulId = record.GiftDragonSoulId3;
                break;
        }
        // The chosen string holds '='-separated numbers read as base id, power and final power, so
        // it must yield at least three values. The base id is narrowed to ushort for the table
        // lookup.
        uint[] giftDragenSoul = CoreStringTools.StringToUInts(giftDragenSoulId, '=');
        SetGiveDragonSoul((ushort) giftDragenSoul[0], giftDragenSoul[1], giftDragenSoul[2]);

        // Each extra-item string gives an item id and a count. The three pairs are split into an
        // id array and a count array that SetExteraItem reads by the same index.
        uint[] tempItem0 = CoreStringTools.StringToUInts(record.ExteraItemId0, '=');
        uint[] tempItem1 = CoreStringTools.StringToUInts(record.ExteraItemId1, '=');
        uint[] tempItem2 = CoreStringTools.StringToUInts(record.ExteraItemId2, '=');

        uint[] tempItem = {tempItem0[0], tempItem1[0], tempItem2[0]};
        uint[] tempNum = { tempItem0[1],tempItem1[1],tempItem2[1] };
        SetExteraItem(tempItem, tempNum);

        SetCommonBuy();
        SetRedStoneBuy();
    }
    /// <summary>
    /// Shows the dragon soul in the first equip slot and returns its group for the gift choice.
    /// When no data is found it returns 0 and leaves the MyDragonSoul labels as they were.
    /// </summary>
    private ushort SetMyDragonSoul( uint finalPower )
    {
        DragonSoulData tempDragonSoulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[0]);

        if (tempDragonSoulData == null)
        {
            return 0;
        }

        GameObject tempDragonSoul = CoreUtility.findGameObjectX(gameObject, "Background.MyDragonSoul");

        string tempColor = tempDragonSoulData.QualityColor;
        // A white quality colour is swapped for a fixed colour tag before being prefixed to the
        // name and star labels.
        if (tempColor == ColorStringUtil.White)
        {
            tempColor = "[4C4C4C]";
        }
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "Name").text = tempColor + tempDragonSoulData.Entry.Name;
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "StarCount").text = tempColor + tempDragonSoulData.StarNum.ToString();

        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "AttackPower").text = tempDragonSoulData.power.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "AttackPower1").text = finalPower.ToString();

        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "Level1").text = "Lv " + tempDragonSoulData.level.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "Step1").text = Localization.Get("Soul_Quality" + tempDragonSoulData.quality.ToString());
        
        CoreUtility.findGameObjectComponent<UISprite>(tempDragonSoul, "DragonSoulIcon").spriteName = tempDragonSoulData.Entry.IconImage;
        CoreUtility.findGameObjectComponent<UISprite>(tempDragonSoul, "DragonSoulCover").spriteName = ItemUtil.dragonSoul_groupBg[tempDragonSoulData.Entry.Group];

        return tempDragonSoulData.Entry.Group;
    }

    /// <summary>
    /// Shows the gift soul as a fresh soul: the level is fixed at Lv1, the quality text is fixed at
    /// Soul_Quality1, and the star label shows the entry's maximum star count. The power values
    /// come from the record string, not from the entry.
    /// </summary>
    private void SetGiveDragonSoul(ushort dragonBaseId, uint power, uint finalPower)
    {
        GameObject tempDragonSoul = CoreUtility.findGameObjectX(gameObject, "Background.GiveDragonSoul");
        DragonSoulEntry tempDragonSoulEntry = RCD.SelectDic<int, DragonSoulEntry>(dragonBaseId);
        string tempColor = tempDragonSoulEntry.QualityColor;
        if (tempColor == ColorStringUtil.White)
        {
            tempColor = "[4C4C4C]";
        }
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "Name").text = tempColor + tempDragonSoulEntry.Name;
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "StarCount").text = tempColor + tempDragonSoulEntry.MaxStarNum.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "AttackPower").text = power.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "AttackPower1").text = finalPower.ToString();

        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "Level1").text = "Lv1";
        CoreUtility.findGameObjectComponent<UILabel>(tempDragonSoul, "Step1").text = Localization.Get("Soul_Quality1");

        CoreUtility.findGameObjectComponent<UISprite>(tempDragonSoul, "DragonSoulIcon").spriteName = tempDragonSoulEntry.IconImage;
        CoreUtility.findGameObjectComponent<UISprite>(tempDragonSoul, "DragonSoulCover").spriteName = ItemUtil.dragonSoul_groupBg[tempDragonSoulEntry.Group];
    }

    /// <summary>
    /// Lights stars 1 through num among sprites Sprite_1 to Sprite_10. For num = 3, sprites 1–3 get
    /// star_s_01 and sprites 4–10 get star_s_02. Any num of 10 or more lights all ten.
    /// </summary>
    private void SetStarProgress(GameObject go, uint num)
    {
        for (int i = 1; i <= 10; i++)
        {
            CoreUtility.findGameObjectComponent<UISprite>(go, "Sprite_" + i.ToString()).spriteName = i <= num ? "star_s_01" : "star_s_02";
        }
    }

    /// <summary>
    /// Both arrays need at least three entries. For each grid PackageBagGrid_0 to _2, a temporary
    /// item is made from the base id, its count is overwritten with the configured number, and the
    /// item is shown in the grid.
    /// </summary>
    private void SetExteraItem(uint[] tempItem, uint[] tempNum)
    {
        for(int i =0;i<3;i++)
        {
            UIItemGrid tempGridItemEntry = CoreUtility.findGameObjectComponentX<UIItemGrid>(gameObject, "Background.PackageBagGrid_" + i.ToString());
            ClientItemData cid = TSingleton<ItemManager>.Me.AddTempItemByBaseId1(tempItem[i]);
            cid.ServerData.item_base.num = tempNum[i];
            tempGridItemEntry.SetGridItem(cid);
        }
    }

    private void SetCommonBuy()
    {
        BuyStarStone record = RCD.SelectDic<uint, BuyStarStone>(CommonStoneId);

        UIControlUtil.SetLabelText(this.gameObject, "CommonBuy.Got", Localization.Get("Text_DirectBuy") + record.FirstStarNum.ToString());
        UIControlUtil.SetLabelText(this.gameObject, "CommonBuy.Cost", "RMB "+ record.Price.ToString()+ Localization.Get("Text_Yuan"));
    }
    
    private void SetRedStoneBuy()
    {
        BuyStarStone record = RCD.SelectDic<uint, BuyStarStone>(RedStoneId);
        
        UIControlUtil.SetLabelText(this.gameObject, "RedStoneBuy.Got1", Localization.Get("Text_DailyGot") + record.DailyStarNum.ToString());
        UIControlUtil.SetLabelText(this.gameObject, "RedStoneBuy.Got2", record.FirstStarNum.ToString());
        UIControlUtil.SetLabelText(this.gameObject, "RedStoneBuy.Cost2", "RMB " + record.Price.ToString() + Localization.Get("Text_Yuan"));
    }

    /// <summary>
    /// Requests a charge order number for the common product and closes the panel right away,
    /// without waiting for the reply.
    /// </summary>
    private void OnCommonBuyClick()
    {
        GetChargeOrderNumber getChagerOrderNumber = new GetChargeOrderNumber();
        getChagerOrderNumber.product_id = CommonStoneId;

        Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C, getChagerOrderNumber);
        ClosePanel();
    }

    private void OnRedStoneBuyClick()
    {
        GetChargeOrderNumber getChagerOrderNumber = new GetChargeOrderNumber();
        getChagerOrderNumber.product_id = RedStoneId;

        Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C, getChagerOrderNumber);
        ClosePanel();
    }
}
