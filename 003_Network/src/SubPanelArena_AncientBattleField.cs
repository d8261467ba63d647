/*
 * Fills the ancient battlefield sub-panel with the local player's data every time it is enabled:
 * role icon, name, level, power, today's honour against the daily cap, and the honour currency.
 * OnEnterAncientBattle requests instance 9999 and, when the panel is visible, records it as the
 * panel to reopen on return to town.
 */
using UnityEngine;

public class SubPanelArena_AncientBattleField : SubPanelBase
{
    //=========================================================
    public override void Awake()
    {
        base.Awake();
    }

    //=========================================================
    public override void OnEnable()
    {
        base.OnEnable();
        SetPlayerInfo();
    }

    //=========================================================
    void SetPlayerInfo()
    {
        GameObject player = CoreUtility.findGameObject(this.gameObject, "PlayerInfo");
        EntityBaseComponent	basecontext	= EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // With no player component, the labels keep whatever they showed before.
        if ( null == basecontext ) return ;
        // Falls back to the warrior role when no role value is stored.
        Role role = basecontext.GetValueT<Role>("Role", Role.Role_Warrior);
        CoreUtility.findGameObjectComponent<UISprite>(player, "PlayerIcon").spriteName		= ItemUtil.GetHead1Icon(role);                                                   // 头像
        CoreUtility.findGameObjectComponent<UILabel>(player, "PlayerName").text	            = basecontext.GetValueT<string>("EntityName" , "");                         // 名字
        uint level = basecontext.GetValueT<uint>("Level", 0);
        CoreUtility.findGameObjectComponentX<UILabel>(player, "PlayerIcon.PlayerLevel").text    = "Lv"+basecontext.GetValueT<uint>("Level", 0).ToString();       // 等级
        CoreUtility.findGameObjectComponent<UILabel>(player, "PlayerPower").text	            = basecontext.GetValueT<uint>("Power", 0).ToString();           // 战力

        // 今日荣誉
        uint dayHonor = basecontext.GetValueT<uint>("DaityHonor", 0);
        // Example: dayHonor 30 and maxDayHonour 100 show "30/100" under the player info, and the
        // root's DailyHonour label shows only "100".
        uint maxDayHonour = basecontext.GetValueT<uint>("MaxDaityHonor", 0);
        CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "DailyHonour").text = maxDayHonour.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(player, "TodayHonour").text      = dayHonor.ToString() + "/" + maxDayHonour.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(player, "PlayerHonour").text = TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Honor).ToString();
    }

    //=========================================================
    void OnEnterAncientBattle()
    {
        InstanceUtil.RequestIntoInstance(9999);
        // Only a visible panel is recorded, so entering from elsewhere does not reopen this one
        // later.
        if (  visible ) {
            BackTownShowPanelUtil.PanelType = BackTownShowPanelType.AncientBattleFieldPanel;
        }
    }
}
