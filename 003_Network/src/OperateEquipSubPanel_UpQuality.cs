/*
 * Drives a panel for raising an equipment item's quality: it shows the item, holds up to six
 * material item ids, and previews what spending those materials would do. Every change to the
 * materials (auto-fill, a list passed to SetUpQualityMaterialData, or clicking a filled slot)
 * rewrites materialId and then calls _SetUpQualityMaterialData. That method redraws the six slots
 * and calls SetMaterialExperience, which adds up the materials' experience and runs calcFinalValue
 * to predict level, quality and stats. The upgrade button sends the item id and material ids to
 * the server. PlayExpProgressEffectAnimation moves the exp-bar effect and removes itself from
 * UtilGlobalTimer when it finishes a round.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class OperateEquipSubPanel_UpQuality : SubPanelBase 
{
    /// <summary>
    /// Caps both the slots drawn (Material_0 to Material_5) and the number of ids
    /// SetUpQualityMaterialData keeps.
    /// </summary>
    public const int MaxMaterialNum = 6;

    /// <summary>
    /// Tooltip of the item being upgraded. SetMaterialExperience also writes the predicted step
    /// level and stat rows into it.
    /// </summary>
    GameObject EquipItemTips_current = null;    
    GameObject m_UpQualityButton = null;
    GameObject m_ProgressEffect = null;

    public override void Awake()
    {
        base.Awake();

        EquipItemTips_current = CoreUtility.findGameObject(base.gameObject, "EquipItemTips_current");
        m_UpQualityButton = CoreUtility.findGameObject(base.gameObject, "UpQualityButton");
        m_ProgressEffect = CoreUtility.findGameObject(base.gameObject, "ProgressEffect");
        
        GameObject matcontain = CoreUtility.findGameObject(base.gameObject, "Materials");
        if (null != matcontain)
        {
            // Inactive slots are included, so slots that are hidden at Awake still get the click
            // handler. Clicking a filled slot removes that material.
            UIItemGrid[] mats = matcontain.GetComponentsInChildren<UIItemGrid>(true);
            for (int ii = 0, im = mats.Length; ii < im; ++ii)
            {
                mats[ii].ClickCallBack = new UIItemGrid.OnClickCallBack(this.OnMaterialItemClick);
            }

        }        
    }

    public void ShowSubPaenl(ClientItemData item)
    {
        // If the object was inactive, activating it runs OnEnable first, so the effect and button
        // are reset before the item data is filled in.
        gameObject.SetActive(true);

        EquipSubTipsUIUtil.FillEquipUIData(EquipItemTips_current, item);        
        SetUpQualityEquipData(item);
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The exp effect starts hidden each time the panel is shown.
        m_ProgressEffect.SetActive(false);

        ResetButtonState();
    }

    void ResetButtonState()
    {
        // The player's Level defaults to 0 when there is no player component, so the button is
        // then treated as below any nonzero required level.
        var playerEntity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();

        uint level = 0;
        if (null != playerEntity)
        {
            level = playerEntity.GetValueT<uint>("Level", 0);
        }

        // When the control entry is missing, the button keeps its current sprite and collider.
        // Otherwise, below the required level, the sprite is swapped and the collider is turned
        // off so clicks don't reach it. Example: level 30 against 35 gives button_03 with the
        // collider off.
        var control = RCD.UIControlEnable(108);
        if (control != null)
        {
            UISprite sprite = m_UpQualityButton.GetComponent<UISprite>();
            sprite.spriteName = level >= control.Level ? "button_01" : "button_03";
            m_UpQualityButton.GetComponent<BoxCollider>().enabled = level >= control.Level;
        }
    }

    public void PlaySucceedEffect()
    { }

    public void CloseSubPanel()
    {
        gameObject.SetActive(false);
    }
       
    #region 刷新装备UI
    /// <summary>
    /// Fills NextQualityLabel with "current step to next step". Within a quality it shows the same
    /// quality at level and level+1. Example: Quality 2, QualityLevel 3 out of 5 gives Step2 at 3
    /// to Step2 at 4. At the last level, it shows the next quality at level 1 when a follow-up
    /// equipment exists, and an empty label otherwise.
    /// </summary>
    private void SetUpQualityEquipData(ClientItemData item)
    {
        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        if (equipEntry == null)
            return;

        if(item.ServerData.QualityLevel == equipEntry.QualityLevels)
        {
            ItemDataEntry nextQualityEquip = RCD.ItemDataEntry(equipEntry.QualityAddEquipId);
            if(nextQualityEquip == null)
            {
                UIControlUtil.SetLabelText(this.gameObject, "NextQualityLabel", "");
            }
            else
            {                
                // The localized step text holds a format slot for the level. It is prefixed with
                // the colour string for its quality.
                string qualityStr1 = Localization.Get("ToolTips_Step" + item.ClientData.Quality.ToString());
                qualityStr1 = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + string.Format(qualityStr1, item.ServerData.QualityLevel);

                // Quality+1 is used both for the key and the colour, since the next equipment
                // starts one quality higher at level 1.
                string qualityStr2 = Localization.Get("ToolTips_Step" + (item.ClientData.Quality + 1).ToString());
                qualityStr2 = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)(item.ClientData.Quality + 1)) + string.Format(qualityStr2, 1);

                string nextQualityEquipLabel = Localization.Get("ToolTips_GotoStep");
                nextQualityEquipLabel = string.Format(nextQualityEquipLabel, qualityStr1, qualityStr2);

                UIControlUtil.SetLabelText(this.gameObject, "NextQualityLabel", nextQualityEquipLabel);
            }            
        }
        else
        {
            string qualityStr1 = Localization.Get("ToolTips_Step" + item.ClientData.Quality.ToString());
            qualityStr1 = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + string.Format(qualityStr1, item.ServerData.QualityLevel);

            string qualityStr2 = Localization.Get("ToolTips_Step" + item.ClientData.Quality.ToString());
            qualityStr2 = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + string.Format(qualityStr2, item.ServerData.QualityLevel + 1);

            string nextQualityEquipLabel = Localization.Get("ToolTips_GotoStep");
            nextQualityEquipLabel = string.Format(nextQualityEquipLabel, qualityStr1, qualityStr2);

            UIControlUtil.SetLabelText(this.gameObject, "NextQualityLabel", nextQualityEquipLabel);
        }
      
        // The previous item's materials don't carry over. The redraw below runs
        // SetMaterialExperience, which reads OperateEquipPanel's current item rather than this
        // parameter and may overwrite NextQualityLabel with the full-quality text.
        materialId.Clear();					//clear last item this id
        _SetUpQualityMaterialData();		//reset material ui		
    }    
    #endregion


    #region 刷新进阶材料UI
    /// <summary>
    /// Slot i shows the item grid when materialId has an i-th entry and the add button otherwise,
    /// so slot order equals list order. The experience preview is recomputed after every redraw.
    /// </summary>
    void _SetUpQualityMaterialData()
    {
        for (int i = 0; i < MaxMaterialNum; ++i)
        {
            GameObject matGo = CoreUtility.findGameObject(this.gameObject, "Material_" + i.ToString());
            GameObject itemGo = CoreUtility.findGameObject(matGo, "PackageBagGrid");
            GameObject addItemGo = CoreUtility.findGameObject(matGo, "SelectMaterialBtn");

            if (i < materialId.Count)
            {
                itemGo.SetActive(true);
                addItemGo.SetActive(false);

                ClientItemData itemData = TSingleton<ItemManager>.Me.GetItem(materialId[i]);
                UIItemGrid uiItemGrid = itemGo.GetComponent<UIItemGrid>();

                uiItemGrid.SetGridItem(itemData);
            }
            else
            {
                itemGo.SetActive(false);
                addItemGo.SetActive(true);
            }
        }

        SetMaterialExperience();
    }

    /// <summary>
    /// The out values start as the item's current stats, so a false return leaves the caller
    /// showing no change. Each QualityAddNeedExp spent raises the level by one up to QualityLevels.
    /// At the cap, if a follow-up equipment id exists, another QualityAddNeedExp is spent and the
    /// simulation moves to that equipment at level 1 with its own thresholds.
    /// </summary>
    bool calcFinalValue(ClientItemData item, uint addExp, out uint attackVal, out uint hpMaxVal, out uint qualityLev, out byte quality)
    {
        attackVal = item.ServerData.Attack;
        hpMaxVal = item.ServerData.HpMax;
        qualityLev = item.ServerData.QualityLevel;
        quality = item.ClientData.Quality;

        if (addExp == 0)
            return false;        

        // Example: QualityExp 30 plus addExp 250, need 100, level 3 of 5. 280 becomes 180 at level
        // 4, then 80 at level 5, and 80 < 100 stops. With addExp 350 it continues from 180 at
        // level 5: it spends 100 to switch to the next equipment at level 1 with 80 left.
        uint finalExp = item.ServerData.QualityExp + addExp;
        uint finalLev = item.ServerData.QualityLevel;

        uint equipId = 0;

        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        // Returns false and keeps the current values when this equipment's QualityAddExp or
        // QualityLevels is 0.
        if (equipEntry.QualityAddExp == 0 || equipEntry.QualityLevels == 0)
            return false;
        while (true)
        {
            if (finalExp < equipEntry.QualityAddNeedExp)
                break;

            if (finalLev < equipEntry.QualityLevels)
            {
                finalExp -= equipEntry.QualityAddNeedExp;
                finalLev++;
            }
            else
            {
                if (finalLev == equipEntry.QualityLevels)			//next step is adding equip
                {
                    // With no follow-up equipment, the leftover experience stays unspent and the
                    // level stays at the cap.
                    if (equipEntry.QualityAddEquipId == 0)
                        break;
                    else
                        finalExp -= equipEntry.QualityAddNeedExp;
                }

                equipId = equipEntry.QualityAddEquipId;
                if (equipId != 0)
                {
                    finalLev = 1;
                }

                // The next pass uses the new entry's need and level count. A missing entry ends
                // the loop.
                equipEntry = RCD.EquipDataEntry(equipId);
                if (equipEntry == null)
                    break;
            }
        }

        // Stats are computed from the last equipment id reached (or the original when none was),
        // keeping the item's strengthening and damo values but using the predicted level.
        ItemDataEntry itemEntry = RCD.ItemDataEntry(item.ItemBaseID);
        EquipDataEntry equipEntry2 = RCD.EquipDataEntry(item.ItemBaseID);
        if (equipId != 0)
        {
            itemEntry = RCD.ItemDataEntry(equipId);
            equipEntry2 = RCD.EquipDataEntry(equipId);
        }

        attackVal = ItemUtil.CalcAttack(equipEntry2, item.ServerData.StrengLevel, item.ServerData.StrengSegment, item.ServerData.AttackDamo, finalLev);        
        hpMaxVal = ItemUtil.CalcHpMax(equipEntry2, item.ServerData.StrengLevel, item.ServerData.StrengSegment, item.ServerData.HpDamo, finalLev);
        qualityLev = finalLev;

        // Quality only changes when that equipment's item entry exists.
        if (itemEntry != null)
            quality = itemEntry.Quality;

        return true;
    }

    /// <summary>
    /// Uses OperateEquipPanel's current item. A fully maxed item (level at or above QualityLevels
    /// with no follow-up item) shows the full-quality text, a full bar and current stats only.
    /// Otherwise it shows experience as current/need and previews stats after the selected
    /// materials.
    /// </summary>
    void SetMaterialExperience()
    {
        ClientItemData item = OperateEquipPanel.Me.CurOperaItemData;
        if (item == null)
            return;

        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        ItemDataEntry itemEntry = RCD.ItemDataEntry(equipEntry.QualityAddEquipId);
        
        ItemSubType itemType = item.GetItemSubType();
        bool hasAttackVal = ItemUtil.hasAttackProperty(itemType);
        bool hasHpMaxVal = ItemUtil.hasHpMaxProperty(itemType);

        if (item.ServerData.QualityLevel >= equipEntry.QualityLevels && itemEntry == null)
        {
            UIControlUtil.SetLabelText(this.gameObject, "NextQualityLabel", "[4C4C4C]" + Localization.Get("CurrentEquipFullQuality"));
            UIControlUtil.SetProgressBarPercent(this.gameObject, "Exp_progress", 1f);
            UIControlUtil.SetProgressBarPercentAndSprite(this.gameObject, "ExpProgressWill", 0);

            CoreUtility.findGameObject(gameObject, "Exp_Label").GetComponent<UILabel>().text = "";
            // Only items with attack, HP or both get stat rows. An item with neither leaves the
            // tooltip rows as they were.
            if (hasAttackVal == true && hasHpMaxVal == false)
            {
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "");
                EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, "", "", "");
            }
            else if(hasHpMaxVal == true && hasAttackVal == false)
            {
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "");
                EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, "", "", "");
            }
            else if(hasHpMaxVal == true && hasAttackVal == true)
            {
                EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "");
                EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "");
            }            
        }
        else
        {
            uint addExp = 0;
            // Each material adds its own equipment entry's QualityAddExp. Example: materials worth
            // 40, 40 and 60 give addExp 140.
            for (int i = 0; i < materialId.Count; ++i)
            {
                ClientItemData materialItem = TSingleton<ItemManager>.Me.GetItem(materialId[i]);
                EquipDataEntry materialEquipEntry = RCD.EquipDataEntry(materialItem.ItemBaseID);
                addExp += materialEquipEntry.QualityAddExp;
            }
			
            CoreUtility.findGameObject(gameObject, "Exp_Label").GetComponent<UILabel>().text = item.ServerData.QualityExp + "/" + (equipEntry.QualityAddNeedExp).ToString();
            // The preview bar shows current plus material experience over the need, so it can pass
            // 1. Example: 30 + 140 over 100 gives 1.7, while the solid bar stays at 0.3.
            UIControlUtil.SetProgressBarPercentAndSpriteFix(this.gameObject, "ExpProgressWill", (float)(addExp + item.ServerData.QualityExp) / (float)equipEntry.QualityAddNeedExp);
            UIControlUtil.SetProgressBarPercentAndSpriteFix(this.gameObject, "Exp_progress", (float)item.ServerData.QualityExp / (float)equipEntry.QualityAddNeedExp);
		
            uint finalAttack = item.ServerData.Attack;
            uint finalHp = item.ServerData.HpMax;
            uint finalstepLev = item.ServerData.QualityLevel;
            byte finalQuality = item.ClientData.Quality;

			// The return value is ignored. On false the outs equal the current values, so the rows
			// below show no bonus.
			calcFinalValue(item, addExp, out finalAttack, out finalHp, out finalstepLev, out finalQuality);
            // The step level shown is the predicted quality and level, not the current one.
            EquipSubTipsUIUtil.SetStepLevel(EquipItemTips_current,finalQuality, finalstepLev);			
			
            if(hasAttackVal == true && hasHpMaxVal == false)
            {
                // A property row shows a bonus only when the preview raises it. Otherwise it shows
                // the current value alone.
                if (finalAttack > item.ServerData.Attack)
                {
                    // Subtracted only when the final value is larger, so the unsigned difference
                    // stays positive. Example: 120 rising to 135 shows "+15".
                    uint num = (finalAttack - item.ServerData.Attack);
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "+" + num.ToString());
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, "", "", "");
                }
                else
                {
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "");
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, "", "", "");
                }
            }
            else if(hasHpMaxVal == true && hasAttackVal == false)
            {
                if (finalHp > item.ServerData.HpMax)
                {
                    uint num = (finalHp - item.ServerData.HpMax);
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "+" + num.ToString());
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, "", "", "");
                }
                else
                {
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "");
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, "", "", "");
                }
            }
            else if(hasHpMaxVal == true && hasAttackVal == true)
            {
                // With both stats, each row decides separately whether it shows a bonus.
                if (finalAttack > item.ServerData.Attack)
                {
                    uint num = (finalAttack - item.ServerData.Attack);
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "+" + num.ToString());
                }
                else
                {
                    EquipSubTipsUIUtil.SetMainProperty1(EquipItemTips_current, Localization.Get("Text_AttackPer"), item.ServerData.Attack.ToString(), "");
                }

                if (finalHp > item.ServerData.HpMax)
                {
                    uint num = (finalHp - item.ServerData.HpMax);
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "+" + num.ToString());
                }
                else
                {
                    EquipSubTipsUIUtil.SetMainProperty2(EquipItemTips_current, Localization.Get("Text_HpMaxPer"), item.ServerData.HpMax.ToString(), "");
                }
            }
        }
    }
    #endregion

    #region 基础交互及逻辑
    /// <summary>
    /// Replaces the whole selection and keeps at most the first six ids in their given order.
    /// Example: eight ids keep the first six.
    /// </summary>
    public void SetUpQualityMaterialData(List<uint> itemIds)
    {
        materialId.Clear();     //clear last item this id

        //最大只能放6个材料
        uint loopCount = Math.Min((uint)itemIds.Count, MaxMaterialNum);
        for(int i = 0; i < loopCount; ++i)
        {
            materialId.Add(itemIds[i]);
        }
        
        _SetUpQualityMaterialData();		//reset material ui		
    }
    
    //自动材料
    void OnAutoSetMaterial()
    {
        // Fills the slots from the enumerated candidates, replacing any manual selection.
        List<uint> itemIds = EnumItemMaterials();
        SetUpQualityMaterialData(itemIds);
    }
    //枚举所有的材料物品
    List<uint> EnumItemMaterials()
    {
        // Candidates are equipment or weapons in the common package, excluding the item being
        // upgraded. They are sorted by ascending quality, then those above quality 4 or with a
        // strengthen level are dropped. SetUpQualityMaterialData then takes the six lowest-quality
        // ones. List.Sort is not stable, so the order among equal qualities is not fixed.
        List<ClientItemData> equipItemList = new List<ClientItemData>();
        
        Dictionary<uint, ClientItemData> itemDatas = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Common);
        foreach (uint key in itemDatas.Keys)
        {
            if (ItemUtil.IsEquipOrWeapon(itemDatas[key]) == true && itemDatas[key].ItemThisID != OperateEquipPanel.Me.CurOperaItemThisId)
            {
                equipItemList.Add(itemDatas[key]);
            }
        }

        equipItemList.Sort(delegate(ClientItemData left, ClientItemData right)
        {
            return left.ClientData.Quality.CompareTo(right.ClientData.Quality);
        });

        // Walking backwards lets RemoveAt drop entries without shifting ones not yet checked.
        for (int i = equipItemList.Count - 1; i >= 0; --i )
        {
            if (equipItemList[i].ClientData.Quality > 4)
            {
                equipItemList.RemoveAt(i);
            }
            else if (equipItemList[i].ServerData.StrengLevel > 0)
            {
                equipItemList.RemoveAt(i);
            }
        }

        List<uint> matIds = new List<uint>();
        foreach (ClientItemData t in equipItemList)
        {
            matIds.Add(t.ItemThisID);
        }

        return matIds;
    }
    
    void OnMaterialItemClick(ClientItemData item)
    {
        // Empty grids pass null or id 0 and are ignored. List.Remove drops only the first matching
        // id before the slots are redrawn.
        if(item != null && item.ItemThisID != 0)
        {
            materialId.Remove(item.ItemThisID);
            _SetUpQualityMaterialData();
        }
    }

    void OnSelectMaterialBtnClick()
    {
        if (SelectPackagePanel.Me != null)
        {
            // Hands the current selection and the upgraded item's id to the selection panel so it
            // can show what is already chosen.
            SelectPackagePanel.Me.ShowPanelToSelectMaterial(OperateType.OperateType_SelectMaterial, OperateEquipPanel.Me.CurOperaItemThisId, materialId);
        }
    }

    /// <summary>
    /// Stops with a broadcast message when no item is selected, when no materials are set, or when
    /// the item is fully maxed. Otherwise it sends the item id, material count and material ids to
    /// the server. The result is not applied here.
    /// </summary>
    void OnUpQualityButtonClicked()
    {        
        ClientItemData item = OperateEquipPanel.Me.CurOperaItemData;
        if (item == null)
        {
            if (BroadcastPanel.Me != null)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("NoOperateEquipTips"));
            }
            return;
        }

        if (materialId.Count <= 0 && BroadcastPanel.Me != null)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("Equip_NoEquip"));
            return;
        }

        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        if (equipEntry != null)
        {
            ItemDataEntry nextQualityEquip = RCD.ItemDataEntry(equipEntry.QualityAddEquipId);
            if(nextQualityEquip == null && item.ServerData.QualityLevel >= equipEntry.QualityLevels)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("CurrentEquipFullQuality"));
                return;
            }            
        }

        RequestJinjieClientCmd cmd = new RequestJinjieClientCmd();
        cmd.item_thisid = item.ItemThisID;
        cmd.stuff_num = (uint)materialId.Count;
        // ToArray gives the command its own array, so later edits to materialId do not change it.
        cmd.stuff_this_id = materialId.ToArray();
        Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUST_JINJIE_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Computes the same fill ratio as the solid exp bar (1 when fully maxed) and places the effect
    /// there at once. It also stops any running step animation.
    /// </summary>
    void SetExpProgressEffectPosition()
    {
        ClientItemData item = OperateEquipPanel.Me.CurOperaItemData;
        if (item == null)
        {
            return;
        }

        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        ItemDataEntry itemEntry = RCD.ItemDataEntry(equipEntry.QualityAddEquipId);

        float expPercent = 0;
        if (item.ServerData.QualityLevel >= equipEntry.QualityLevels && itemEntry == null)
        {
            expPercent = 1;
        }
        else
        {
            EquipDataEntry qualityEntry = RCD.EquipDataEntry(item.ItemBaseID);
            expPercent = ((float)item.ServerData.QualityExp / (float)qualityEntry.QualityAddNeedExp);
        }

        Transform expProgressEffectTransform = CoreUtility.findTransformX(this.gameObject.transform, "Exp_progress.ProgressEffect");
        if (null == expProgressEffectTransform)
        {
            return;
        }

        UISprite uiProgressBar = expProgressEffectTransform.parent.GetComponent<UISprite>();

        if (null == uiProgressBar)
        {
            return;
        }

        // The bar's centre is x = 0, so the position runs from -width/2 to +width/2. Example:
        // width 400 at 0.25 gives -100.
        float expPosX = -uiProgressBar.width / 2 + uiProgressBar.width * expPercent;
        expProgressEffectTransform.localPosition = new Vector3(expPosX, 0, 0);

        UtilGlobalTimer._RemoveTimer(this.PlayExpProgressEffectAnimation);
    }

    /// <summary>
    /// Each call moves the effect right by 1% of the bar width and wraps to the left edge after
    /// passing the right end. It reads its current ratio back from the effect's position, so no
    /// separate state is kept between calls.
    /// </summary>
    void PlayExpProgressEffectAnimation()
    {
        ClientItemData item = OperateEquipPanel.Me.CurOperaItemData;
        if (item == null)
        {
            UtilGlobalTimer._RemoveTimer(this.PlayExpProgressEffectAnimation);
            return;
        }

        EquipDataEntry equipEntry = RCD.EquipDataEntry(item.ItemBaseID);
        ItemDataEntry itemEntry = RCD.ItemDataEntry(equipEntry.QualityAddEquipId);

        float expPercent = 0;
        if (item.ServerData.QualityLevel >= equipEntry.QualityLevels && itemEntry == null)
        {
            expPercent = 1;
        }
        else
        {
            EquipDataEntry qualityEntry = RCD.EquipDataEntry(item.ItemBaseID);
            expPercent = ((float)item.ServerData.QualityExp / (float)qualityEntry.QualityAddNeedExp);
        }
        
        Transform expProgressEffectTransform = CoreUtility.findTransformX(this.gameObject.transform, "Exp_progress.ProgressEffect");
        if (null == expProgressEffectTransform)
        {
            UtilGlobalTimer._RemoveTimer(this.PlayExpProgressEffectAnimation);
            return;
        }

        UISprite uiProgressBar = expProgressEffectTransform.parent.GetComponent<UISprite>();

        if (null == uiProgressBar)
        {
            UtilGlobalTimer._RemoveTimer(this.PlayExpProgressEffectAnimation);
            return;
        }

        //本轮动画播放结束
        float curExpPosPercent = (expProgressEffectTransform.localPosition.x + uiProgressBar.width / 2) / uiProgressBar.width;
        curExpPosPercent = Mathf.Clamp01(curExpPosPercent);

        float movePercent = 0.01f;
        bool isFinishOnePlayRound = false;
        // A round ends when this step reaches or passes the target ratio from below.
        if (curExpPosPercent < expPercent
            && curExpPosPercent + movePercent >= expPercent)
        {
            curExpPosPercent = expPercent;
            isFinishOnePlayRound = true;
        }

        curExpPosPercent = curExpPosPercent + movePercent;

        // When the wrap happens and the target is under 0.05, the effect jumps straight to the
        // target and ends. Example: at 0.995 with target 0.03, the step gives 1.005, which wraps,
        // then sets 0.03 and finishes.
        if (curExpPosPercent > 1)
        {
            curExpPosPercent = 0;

            if (expPercent < 0.05f)
            {
                curExpPosPercent = expPercent;
                isFinishOnePlayRound = true;
            }
        }

        float expPosX = -uiProgressBar.width / 2 + uiProgressBar.width * curExpPosPercent;
        expProgressEffectTransform.localPosition = new Vector3(expPosX, 0, 0);

        if (isFinishOnePlayRound == true)
        {
            UtilGlobalTimer._RemoveTimer(this.PlayExpProgressEffectAnimation);
        }
    }
    #endregion

    /// <summary>
    /// Material item ids in slot order, shared by every method above. The list is cleared when a
    /// new item is shown and whenever a new selection is set.
    /// </summary>
    List<uint> materialId = new List<uint>();
}
