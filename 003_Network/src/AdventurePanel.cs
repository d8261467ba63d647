/*
 * Adventure menu panel that locks three entries, marked by MulOpenMark, TowerOpenMark and
 * AwardTaskOpenMark, by comparing the player's Level property with thresholds from RCD.Some().
 * InitLevelLimit shows or hides each lock marker and writes the required level into its Label, and
 * OnEnable runs it every time the panel is enabled. The click handlers repeat the same level
 * check. Below the threshold they post the localized open-level text to the system chat channel.
 * Otherwise they close this panel and show the target panel's singleton. The constructor publishes
 * the instance through the static Me.
 */
using UnityEngine;

public class AdventurePanel : PanelBase
{
    /// <summary>
    /// Fixed level used only by OnEnable for the TowerOpenMark marker; InitLevelLimit checks that
    /// same marker against DragonOpenLevel from RCD instead.
    /// </summary>
    public const uint TowerOpenLevel = 40;
    public static AdventurePanel Me = null;
    /// <summary>
    /// Found in OnPanelAttach; OnEnable uses it without a null check, so attach must run first.
    /// </summary>
    private GameObject m_TowerLimitObj = null;

    public AdventurePanel()
        : base()
    {
        AdventurePanel.Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;
        IsNeedShowPlayerCurrency = true;

        base.OnPanelAttach();

        m_TowerLimitObj = CoreUtility.findGameObject(gameObject, "TowerOpenMark");
    }

    /// <summary>
    /// 初始化角色等级限制
    /// </summary>
    public void InitLevelLimit()
    {
        // Both the player component and the config row are required; if either is missing, every
        // marker keeps whatever active state it already had.
        EntityBaseComponent pEntity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == pEntity)
            return;

        var some = RCD.Some();
        if (null == some)
            return;

        // A missing Level reads as 0, so all three markers show their lock text. Example: level 25
        // with MulOpenLevel 30 shows MulOpenMark with the formatted text, while level 30 hides it.
        uint level = pEntity.GetValueT<uint>("Level", 0);

        GameObject limitObj = CoreUtility.findGameObject(gameObject, "MulOpenMark");
        if (null != limitObj)
        {
            if (level < some.MulOpenLevel)
            {
                limitObj.SetActive(true);
                string colorStr = Localization.Get("Some_OpenLevel");
                colorStr = string.Format(colorStr, some.MulOpenLevel);
                UIControlUtil.SetLabelText(limitObj, "Label", colorStr);
            }
            else
            {
                limitObj.SetActive(false);

            }
        }


        // This is the same object OnEnable already toggled with TowerOpenLevel; this later check
        // overwrites that state using DragonOpenLevel.
        GameObject limitObj2 = CoreUtility.findGameObject(gameObject, "TowerOpenMark");

        if (null != limitObj2)
        {
            if (level < some.DragonOpenLevel)
            {
                limitObj2.SetActive(true);
                string colorStr = Localization.Get("Some_OpenLevel");
                colorStr = string.Format(colorStr, some.DragonOpenLevel);
                UIControlUtil.SetLabelText(limitObj2, "Label", colorStr);
            }
            else
            {
                limitObj2.SetActive(false);

            }
        }


        GameObject limitObj3 = CoreUtility.findGameObject(gameObject, "AwardTaskOpenMark");

        // The implicit bool conversion of a Unity object also treats a destroyed object as
        // missing.
        if (limitObj3)
        {
            if (level < some.AwardTaskOpenLevel)
            {
                limitObj3.SetActive(true);
                string colorStr = Localization.Get("Some_OpenLevel");
                colorStr = string.Format(colorStr, some.AwardTaskOpenLevel);
                UIControlUtil.SetLabelText(limitObj3, "Label", colorStr);
            }
            else
            {
                limitObj3.SetActive(false);

            }
        }
    }


    public override void OnEnable()
    {
        base.OnEnable();

        MainPlayerBaseComponent pEntity = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

        if (pEntity)
        {

            // Level is read from MainPlayerBaseComponent here, but from EntityBaseComponent in
            // every other method.
            uint level = pEntity.GetValueT<uint>("Level", 0);

            // The marker stays shown while the level is below 40: level 39 shows it and level 40
            // hides it.
            m_TowerLimitObj.SetActive(level < TowerOpenLevel);

            
        }



        // This runs after the tower toggle, so when the player and config are available, its
        // DragonOpenLevel check decides the final TowerOpenMark state.
        InitLevelLimit();
    }




    /// <summary>
    /// Below MulOpenLevel, only a chat message is posted and the panel stays open; the [C9AC80]
    /// prefix is an NGUI color tag on the message.
    /// </summary>
    private void OnMulInstanceBtnClick()
    {
        EntityBaseComponent pEntity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == pEntity)
            return;

        var some = RCD.Some();
        if (null == some)
            return;

        uint level = pEntity.GetValueT<uint>("Level", 0);
        if (level < some.MulOpenLevel)
        {
            string colorStr = Localization.Get("Some_OpenLevel");
            colorStr = string.Format(colorStr, some.MulOpenLevel);
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + colorStr);
        }
        else
        {
            // If the target singleton does not exist, nothing happens and this panel stays open.
            if (MulPlayerPreparePanel.Me != null)
            {
                ClosePanel();
                MulPlayerPreparePanel.Me.ShowPanel();
            }
        }
    }


    private void OnMagicDragonTowerClick()
    {
        EntityBaseComponent pEntity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == pEntity)
            return;

        var some = RCD.Some();
        if (null == some)
            return;

        // A missing Level defaults to DragonOpenLevel itself, so the check passes and the tower
        // panel is requested.
        uint level = pEntity.GetValueT<uint>("Level", some.DragonOpenLevel);
        if (level < some.DragonOpenLevel)
        {
            string colorStr = Localization.Get("Some_OpenLevel");
            colorStr = string.Format(colorStr, some.DragonOpenLevel);

            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + colorStr);

        }
        else
        {
            if (MagicDragonTowerPanel.Me != null)
            {
                ClosePanel();
                MagicDragonTowerPanel.Me.WantToShowPanel();
            }
        }
    }

    /// <summary>
    /// Compares against AwardTaskOpenLevel and posts the same localized open-level message as the
    /// other handlers when the player is below it.
    /// </summary>
    private void OnAwardTaskClick()
    {
        EntityBaseComponent pEntity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == pEntity)
            return;

        var some = RCD.Some();
        if (null == some)
            return;

        uint level = pEntity.GetValueT<uint>("Level", some.DragonOpenLevel);
        if (level < some.AwardTaskOpenLevel)
        {
            string colorStr = Localization.Get("Some_OpenLevel");
            colorStr = string.Format(colorStr, some.AwardTaskOpenLevel);

            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + colorStr);

        }
        else
        {
            if (AwardTaskPanel.Me != null)
            {
                ClosePanel();
                AwardTaskPanel.Me.ShowPanel();
            }
        }
    }

}
