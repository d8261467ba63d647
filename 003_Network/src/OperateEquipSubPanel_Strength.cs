/*
 * Shows the equipment strengthening sub-panel and sends the strengthen request. ShowSubPanel shows
 * the gold cost, fills both the current and preview item tips with the current data, and draws the
 * segment progress. SetNextStrengthLevel then overwrites the preview with the next level's level
 * label, stat gains and power. The button handler checks in order that an item is selected, that
 * the item may be strengthened, and that the player has enough gold, before sending the request.
 */
using UnityEngine;

public class OperateEquipSubPanel_Strength : SubPanelBase
{
    GameObject EquipItemTips_current;
    GameObject EquipItemTips_strength;
    GameObject StrengthenButton;
    GameObject IntensifyStepProgress;

    public override void Awake()
    {
        base.Awake();

        EquipItemTips_current = CoreUtility.findGameObject(gameObject, "EquipItemTips_current");
        EquipItemTips_strength = CoreUtility.findGameObject(gameObject, "EquipItemTips_strength");
        StrengthenButton = CoreUtility.findGameObject(gameObject, "StrengthenButton");
        IntensifyStepProgress = CoreUtility.findGameObject(gameObject, "IntensifyStepProgress");
    }

    public void ShowSubPanel(ClientItemData item)
    {
        gameObject.SetActive(true);

        EquipStrengthen strengthen = RCD.EquipStrengthen(item.ServerData.StrengLevel);
        RCD.EquipDataEntry(item.ItemBaseID);

        UILabel goldText = CoreUtility.findGameObject(gameObject, "GoldText").GetComponent<UILabel>();
        uint needGold = strengthen.GetCost((ItemQualityType)item.ClientData.Quality);
        // Costs above 100000 are shown in units of 10000 with a "W" suffix, using integer
        // division. For example, 250000 shows "25W" and 109999 shows "10W", while exactly 100000
        // shows "100000".
        if (needGold > 100000)
        {
            goldText.text = (needGold / 10000).ToString() + "W";
        }
        else
        {
            goldText.text = needGold.ToString();
        }

        // set current
        EquipSubTipsUIUtil.FillEquipUIData(EquipItemTips_current, item);

        // set strengthen
        EquipSubTipsUIUtil.FillEquipUIData(EquipItemTips_strength, item);

        for (int icount = 1; icount <= 10; icount++)
        {
            // Unlike the enchant panel, this test is inclusive. For example, segment 3 lights
            // steps 1 to 3.
            CoreUtility.findGameObjectComponent<UISprite>(IntensifyStepProgress, "Step_" + icount.ToString()).enabled = icount <= item.ServerData.StrengSegment;
            CoreUtility.findGameObjectComponentX<UISprite>(IntensifyStepProgress, "Step_" + icount.ToString() + ".Sprite").enabled = strengthen != null && icount < strengthen.SegmentNum;
        }

        SetNextStrengthLevel(item);
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    void SetNextStrengthLevel(ClientItemData item)
    {
        uint nextStrengLevel = (uint)item.ServerData.StrengLevel + 1;
        EquipStrengthen strengthen = RCD.EquipStrengthen(nextStrengLevel);
        // No strengthen row for the next level means the item is at its top level. The button is
        // hidden and the preview keeps the current values.
        if (strengthen == null)
        {
            StrengthenButton.SetActive(false);
            return;
        }
        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);

        StrengthenButton.SetActive(true);
        EquipSubTipsUIUtil.SetStrengthLevel(EquipItemTips_strength, "Lv" + nextStrengLevel.ToString());

        ItemSubType itemSubType = item.GetItemSubType();
        bool isAttastr = ItemUtil.hasAttackProperty(itemSubType);
        bool isHpMast = ItemUtil.hasHpMaxProperty(itemSubType);
        uint nextAttack = ItemUtil.CalcAttack(equipEntry, nextStrengLevel, 0, item.ServerData.AttackDamo, item.ServerData.QualityLevel);
        uint nextHp = ItemUtil.CalcHpMax(equipEntry, nextStrengLevel, 0, item.ServerData.HpDamo, item.ServerData.QualityLevel);

        // Items with only attack or only HP show that stat in the first property line. Items with
        // both show attack first and HP second. A gain is written only when the next value exceeds
        // the current one. For example, attack 400 rising to 430 shows "400" and "+30".
        if (isAttastr == true && isHpMast == false)
        {
            if (nextAttack > item.ServerData.Attack)
            {
                uint addAttackValue = nextAttack - item.ServerData.Attack;
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_strength, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "+" + addAttackValue.ToString());
            }
        }
        else if (isHpMast == true && isAttastr == false)
        {
            if (nextHp > item.ServerData.HpMax)
            {
                uint addHpMaxValue = nextHp - item.ServerData.HpMax;
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_strength, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "+" + addHpMaxValue.ToString());
            }
        }
        else if (isHpMast == true)
        {
            if (isAttastr == true)
            {
                if (nextAttack > item.ServerData.Attack)
                {
                    uint addAttackValue = nextAttack - item.ServerData.Attack;
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_strength, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "+" + addAttackValue.ToString());
                }
                if (nextHp > item.ServerData.HpMax)
                {
                    uint addHpMaxValue = nextHp - item.ServerData.HpMax;
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_strength, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "+" + addHpMaxValue.ToString());
                }
            }
        }

        // Power is recomputed from the next level's attack and HP, with the item's current
        // percentage bonuses unchanged.
        uint power = ItemUtil.CalcPower(nextHp, nextAttack, item.ServerData.DragonSoulAttPer, item.ServerData.DragonSoulHpMaxPer, item.ServerData.AttackPer, item.ServerData.HpMaxPer,
            item.ServerData.CritPer, item.ServerData.ResistPer, item.ServerData.VampirePer, item.ServerData.AntiPer);
        EquipSubTipsUIUtil.SetPower(EquipItemTips_strength, power.ToString());
    }

    public void CloseSubPanel()
    {
        gameObject.SetActive(false);
    }

    void OnStrengthenButtonClicked()
    {
        ClientItemData currItem = OperateEquipPanel.Me.CurOperaItemData;
        if (currItem == null)
        {
            BroadcastPanel broadCast = BroadcastPanel.Me;
            if (broadCast != null)
                broadCast.AddBroadcastText("[C9AC80]" + Localization.Get("NoOperateEquipTips"));
            return;
        }

        // The message shown here speaks of a player level limit.
        if (!OperateEquipPanel.Me.CheckCurrentItemCanOperate(OperateType.OperateType_Strengthen))
        {
            BroadcastPanel broadCast = BroadcastPanel.Me;
            if (broadCast != null)
                broadCast.AddBroadcastText("[C9AC80]" + Localization.Get("Melting_Tips_PlayerLevelLimit"));
            return;
        }

        EquipStrengthen strengthen = RCD.EquipStrengthen(currItem.ServerData.StrengLevel);
        // The cost comes from the current level's row, the same row ShowSubPanel uses for the gold
        // label.
        uint needGold = strengthen.GetCost((ItemQualityType)currItem.ClientData.Quality);
        if (needGold > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal))
        {
            // When gold is short, the quick-acquire panel for gold opens instead of sending the
            // request.
            ItemFastGotPanel.Me.Show(ItemFastGotType.Gold);
            return;
        }

        RequestStrengthenClientCmd data = new RequestStrengthenClientCmd();
        data.item_thisid = currItem.ItemThisID;
        Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUST_STRENGTHEN_CLIENTCMD_C, data);
    }
}
