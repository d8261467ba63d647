/*
 * Shows a comparison between a candidate dragon soul and the one currently equipped in a chosen
 * slot, then sends an equip request for the candidate. OnCompareDragonsoulItemClicked records the
 * soul id and the slot index and fills the first card from the soul's data and its config entry.
 * It fills the second card only if the slot already holds a soul, and it switches the button text
 * between switch and equip. EquipDragonsoul later reads those two stored fields to build the
 * request, so it depends on a comparison having been shown first.
 */
using UnityEngine;


public class EquipDragonsoulPanel : PanelBase
{
    public static EquipDragonsoulPanel Me;

    /// <summary>
    /// Soul id recorded by the last comparison; EquipDragonsoul sends it together with the slot
    /// index below.
    /// </summary>
    private ushort currentDragonsoulId;

    private byte currentDragonsoulIdx;

    public EquipDragonsoulPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();
    }

    private void OnCompareDragonsoulItemClicked(ushort soulId, byte  compareIdx)
    {
        currentDragonsoulIdx = compareIdx;
        currentDragonsoulId = soulId;

        GameObject currentObj = CoreUtility.findGameObject(gameObject, "DragonSoul_0");

        // Returns before anything is shown if the card object is not found, although the id and
        // slot are already stored.
        if (null == currentObj) return;

        DragonSoulData data = TSingleton<DragonSoulManager>.Me.DragonSoulData[soulId];
        if (data == null)
        {
            return;
        }

        // The config entry is looked up by base id, which the manager derives from the soul's own
        // id; name, icons and group come from the entry, while level, quality and stats come from
        // the data.
        DragonSoulEntry entry = RCD.DragonSoulEntry( TSingleton<DragonSoulManager>.Me.getBaseIdByThisId(soulId));
        if (entry == null)
        {
            return;
        }

        UISprite sprite = CoreUtility.findGameObject( currentObj, "Icon").GetComponent<UISprite>();
        sprite.spriteName = entry.IconImage;
        CoreUtility.findGameObject( currentObj, "DragonSoulName").GetComponent<UILabel>().text = entry.Name;
        CoreUtility.findGameObject( currentObj, "Group").GetComponent<UISprite>().spriteName = ItemUtil.dragonSoul_group[(int)entry.Group];
        CoreUtility.findGameObject( currentObj, "DragonSoulLevel").GetComponent<UILabel>().text = data.level.ToString();
        CoreUtility.findGameObject( currentObj, "DragonSoulQuality").GetComponent<UISprite>().spriteName = ItemUtil.dragonSoul_quality[(int)data.quality];
        CoreUtility.findGameObject( currentObj, "SpecialityIcon").GetComponent<UISprite>().spriteName = entry.SpecialityIcon;

        UIControlUtil.SetLabelText(currentObj, "Attack_Label", data.TotalAttack.ToString());
        UIControlUtil.SetLabelText(currentObj, "Life_Label", data.TotalHp.ToString());
        UIControlUtil.SetLabelText(currentObj, "Power_Label", data.power.ToString());

        // A value of 0 in the slot array means the slot is empty.
        int currentSoulThisId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[compareIdx];

        var temp = CoreUtility.findGameObject(gameObject, "DragonSoul_1");
        if (currentSoulThisId  != 0)
        {
            // The equipped id is held as an int and narrowed to ushort to index the same soul
            // tables.
            DragonSoulData currentSoul = TSingleton<DragonSoulManager>.Me.DragonSoulData[(ushort)currentSoulThisId];
            DragonSoulEntry currentSoulEntry = RCD.DragonSoulEntry( TSingleton<DragonSoulManager>.Me.getBaseIdByThisId((ushort)currentSoulThisId));
            sprite = CoreUtility.findGameObject(temp, "Icon").GetComponent<UISprite>();
            sprite.spriteName = currentSoulEntry.IconImage;
            CoreUtility.findGameObject( temp, "DragonSoulName").GetComponent<UILabel>().text = currentSoulEntry.Name;
            CoreUtility.findGameObject( temp, "Group").GetComponent<UISprite>().spriteName = ItemUtil.dragonSoul_group[(int)currentSoulEntry.Group];
            CoreUtility.findGameObject( temp, "DragonSoulLevel").GetComponent<UILabel>().text = currentSoul.level.ToString();
            CoreUtility.findGameObject( temp, "DragonSoulQuality").GetComponent<UISprite>().spriteName = ItemUtil.dragonSoul_quality[(int)currentSoul.quality];
            CoreUtility.findGameObject( temp, "SpecialityIcon").GetComponent<UISprite>().spriteName = currentSoulEntry.SpecialityIcon;

            CoreUtility.findGameObject( temp, "Attack_Label").GetComponent<UILabel>().text = currentSoul.TotalAttack.ToString();
            CoreUtility.findGameObject( temp, "Life_Label").GetComponent<UILabel>().text = currentSoul.TotalHp.ToString();
            CoreUtility.findGameObject( temp, "Power_Label").GetComponent<UILabel>().text = currentSoul.power.ToString();
            temp.SetActive(true);
            // With a soul already equipped, the mark is shown and the button reads the localized
            // switch text.
            CoreUtility.findGameObject(gameObject, "Mark").SetActive(true);
            string strNeedAdd = Localization.Get("Text_Switch");
            UIControlUtil.SetLabelText(gameObject, "ButtonSprite", strNeedAdd);
        }
        else
        {
            temp.SetActive(false);
            CoreUtility.findGameObject(gameObject, "Mark").SetActive(false);
            string strNeedAdd = Localization.Get("Text_Equip");
            UIControlUtil.SetLabelText(gameObject, "ButtonSprite", strNeedAdd);
        }

        // The table is repositioned after the second card is hidden or shown, so the layout
        // matches which cards are now active.
        CoreUtility.findGameObject(gameObject, "CompareTable").GetComponent<UITable>().Reposition();

        ShowPanel();
    }

    private void EquipDragonsoul()
    {
        EquipDragonSoulInfoClientCmd cmd;
        cmd = new EquipDragonSoulInfoClientCmd();
        cmd.index = currentDragonsoulIdx;
        cmd.id = currentDragonsoulId;

        Network.Message.SendCommand(ClientCmdFirstNumber.DRAGON_SOUL_CLIENTCMD, (byte)dragon_soul_command.EQUIP_DRAGON_SOUL_CLIENTCMD_S, cmd);
        SoundClipEntry soundCmdEntry = RCD.SoundClipEntry((int)Soundclip.L_EquipmentEquip);
        // An empty name is played when no sound entry is found.
        string soundName = null != soundCmdEntry ? soundCmdEntry.Name : "";
        SoundUtil.PlaySound(soundName);
        ClosePanel();

    }
}
