/*
 * Runs the guild creation subpanel. Awake caches the name input and the icon centering table.
 * Showing the panel clears the name, checks the first icon toggle, and fills the stone-cost texts
 * from the lowest VIP tier that allows stone creation. It also swaps the stone button sprite based
 * on the player's current VIP tier and centers a random icon. Both create handlers first pass
 * CheckCreate, then check their own currency, send the create-guild command with the centered icon
 * id and hide the panel. PreIcon and NextIcon move between icons whose IntValue differs by one.
 */
using UnityEngine;

/// <summary>
/// 【公会创建面板】
/// </summary>
public class GuildSubPanel_Create : SubPanelBase 
{
    private UIInput m_GuildNameInput;
    private UICenterOnChild m_IconCenter;

    public override void Awake()
    {
        base.Awake();
        // These are dotted child paths under this object; a missing path leaves the field null.
        m_GuildNameInput = CoreUtility.findGameObjectComponentX<UIInput>(gameObject, "Background.InputBack.TextInput");
        m_IconCenter = CoreUtility.findGameObjectComponentX<UICenterOnChild>(gameObject, "CreatePanel.Panel.Table");
    }

    public void OnShowCreatePanel()
    {
        gameObject.SetActive(true);
        ResetCreatePanelData();
    }

    public void OnCloseCreateBtnClick()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Creation paid with normal money; is_cost_coin is 1 on this path and 0 on the stone path.
    /// </summary>
    private void OnMoneyCreateClick()
    {
        if (CheckCreate())
        {
            CreateGuildClientCmd cmd = new CreateGuildClientCmd();
            GuildParam param = RCD.GuildParam(1);
            int iconId = 0;
            // The icon id comes from the user data on the centered object, defaults to 0, and is
            // sent cast to a byte.
            NGUIX_UIUserData data = m_IconCenter.centeredObject.GetComponent<NGUIX_UIUserData>();
            if (null != data)
            {
                iconId = data.IntValue;
            }
            cmd.SetUserName(m_GuildNameInput.value);
            ulong entityId = EntityManager.Me.GetPlayerId();
            // The player's full id is reduced to an entity id for leader_id.
            cmd.leader_id = EntityUtil.GetEntityId(entityId);
            cmd.is_cost_coin = 1;
            cmd.icon = (byte)iconId;

            // The cost check runs after the command is built. On failure the formatted cost is
            // posted to the system channel and the panel stays open.
            if (TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Normal) < param.CoinNumber)
            {
                string notEnougthNumberStr = Localization.Get("Guild_CoinNumber");
                notEnougthNumberStr = string.Format(notEnougthNumberStr, param.CoinNumber);
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + notEnougthNumberStr);
                return;
            }

            // The command is sent before the panel is hidden; nothing here waits for a reply.
            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CREATE_GUILD_CLIENTCMD_C, cmd);
            OnCloseCreateBtnClick();
        }
    }

    private void OnRealMoneyCreateClick()
    {
        if (CheckCreate())
        {
            MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayer)
            {
                return;
            }
            // A player missing from the entity system or a VIP level without a record ends the
            // click silently, with no message.
            uint vipLevel = mainPlayer.GetValueT<uint>("VipLevel", 0);
            VIP vip = RCD.Vip(vipLevel);
            if (vip == null)
            {
                return;
            }
            // The player's own tier decides permission, not the lowest stone tier shown on the
            // labels.
            if (!vip.CanCreateGuildByStone)
            {
                string vipLevelNotEnough = Localization.Get("Strength_VipLevelNotEnougth");
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + vipLevelNotEnough);
                return;
            }

            int iconId = 0;
            NGUIX_UIUserData data = m_IconCenter.centeredObject.GetComponent<NGUIX_UIUserData>();
            if (null != data)
            {
                iconId = data.IntValue;
            }
            CreateGuildClientCmd cmd = new CreateGuildClientCmd();
            cmd.SetUserName(m_GuildNameInput.value);
            ulong entityId = EntityManager.Me.GetPlayerId();
            cmd.leader_id = EntityUtil.GetEntityId(entityId);
            cmd.is_cost_coin = 0;
            cmd.icon = (byte)iconId;

            // The stone cost comes from the player's current tier record, which can differ from
            // the cost displayed by ResetCreatePanelData.
            if (ItemManager.Me.GetMoney(MoneyKind.MoneyKind_Real) < vip.GuildCreateStoneNum)
            {
                string realMoneyNotEnought = Localization.Get("Guild_RealMoneyNotEnough");
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + realMoneyNotEnought);
                return;
            }

            Network.Message.SendCommand(ClientCmdFirstNumber.GUILD_CLIENTCMD, guild_command.CREATE_GUILD_CLIENTCMD_C, cmd);
            OnCloseCreateBtnClick();
        }
    }

    /// <summary>
    /// Checks run in order: config record, player, minimum level, empty name, all-digit name. Only
    /// the level and name failures post a message.
    /// </summary>
    private bool CheckCreate()
    {
        GuildParam param = RCD.GuildParam(1);
        if (param == null)
        {
            return false;
        }
        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if(null == mainPlayer)
        {
            return false;
        }
        uint level = mainPlayer.GetValueT<uint>("Level",0);
        if (level < param.MinLevel)
        {
            string minLevelStr = Localization.Get("Guild_CreateLevel");
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + minLevelStr);
            return false;
        }

        if (string.IsNullOrEmpty(m_GuildNameInput.value))
        {
            string errorStr = Localization.Get("Guild_Error_Empty");
            if (!string.IsNullOrEmpty(errorStr))
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + errorStr);
            }
            return false;
        }

        // A name that int.TryParse accepts is rejected, such as "123" or "-5". Surrounding spaces
        // are also accepted by the default parse, so " 42 " is rejected too. "12a" or a digit
        // string beyond the int range passes.
        int value = 0;
        if (int.TryParse(m_GuildNameInput.value, out value))
        {
            string errorStr = Localization.Get("Guild_Error_NumOnle");
            // An empty localization only suppresses the message; the check still fails.
            if (!string.IsNullOrEmpty(errorStr))
            {
                TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + errorStr);
            }
            return false;
        }

        return true;
    }

    private void ResetCreatePanelData()
    {
        if (null != m_GuildNameInput)
        {
            m_GuildNameInput.value = string.Empty;
            m_GuildNameInput.isSelected = false;
        }

        // The first icon toggle is switched on again on every show.
        UIToggle toggle = CoreUtility.findGameObjectComponentX<UIToggle>(gameObject, "CreatePanel.Background.IconBg_0");
        if (null != toggle)
        {
            toggle.value = true;
        }

        // 设置创建公会的条件
        VIP vip = GetFirstGuildCreateVip();
        // Labels show the lowest stone-capable tier: its stone cost, its GuildCreateLevel and its
        // Id as the required VIP.
        if (vip != null)
        {
            UILabel costLabel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "Background.Background.RealMoneyCheckBk.CostText");
            if (null != costLabel)
            {
                costLabel.text = vip.GuildCreateStoneNum.ToString();
            }
            UILabel createLabel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "Background.Background.RealMoneyCheckBk.CreateText");
            if (null != createLabel)
            {
                string createLevelStr = Localization.Get("Guild_CreateLevelGuild");
                createLevelStr = string.Format(createLevelStr, vip.GuildCreateLevel);
                createLabel.text = createLevelStr;
            }
            UILabel vipLabel = CoreUtility.findGameObjectComponentX<UILabel>(gameObject, "Background.Background.RealMoneyCheckBk.NeedText");
            if (null != vipLabel)
            {
                string vipLevelStr = Localization.Get("Guild_CreateNeedVip");
                vipLevelStr = string.Format(vipLevelStr, vip.Id);
                vipLabel.text = vipLevelStr;
            }
        }

        // The button sprite follows the player's current tier. With no player or no record the
        // sprite is left as it was.
        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        VIP vipByStone = null;
        if (null != mainPlayer)
        {
            uint vipLevel = mainPlayer.GetValueT<uint>("VipLevel", 0);
            vipByStone = RCD.Vip(vipLevel);
        }
        UISprite createBack = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "Background.Background.RealMoneyCheckBk");
        if (vipByStone != null && null != createBack)
        {
            if (vipByStone.CanCreateGuildByStone)
            {
                createBack.spriteName = "button_huge_01";
            }
            else
            {
                createBack.spriteName = "button_huge_03";
            }
        }
        
        NGUIX_UIUserData [] userdatas = m_IconCenter.gameObject.GetComponentsInChildren<NGUIX_UIUserData>();
        if (userdatas.Length > 0)
        {
            // The integer Random.Range excludes its upper bound, so the index is 0 to Length - 1.
            int randomIndex = UnityEngine.Random.Range(0, userdatas.Length);
            m_IconCenter.CenterOnWithOutSpring(userdatas[randomIndex].transform);
        }
    }

    /// <summary>
    /// Centers the icon whose IntValue is one less than the current one. At the lowest value
    /// nothing matches and the view stays put, with no wrap-around.
    /// </summary>
    private void PreIcon()
    {
        NGUIX_UIUserData data = m_IconCenter.centeredObject.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            NGUIX_UIUserData[] userdatas = m_IconCenter.gameObject.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, count = userdatas.Length; i < count; i++)
            {
                if (userdatas[i].IntValue == data.IntValue - 1)
                {
                    m_IconCenter.CenterOn(userdatas[i].transform);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Mirror of PreIcon with IntValue + 1; at the highest value the view stays put.
    /// </summary>
    private void NextIcon()
    {
        NGUIX_UIUserData data = m_IconCenter.centeredObject.GetComponent<NGUIX_UIUserData>();
        if (null != data)
        {
            NGUIX_UIUserData[] userdatas = m_IconCenter.gameObject.GetComponentsInChildren<NGUIX_UIUserData>();
            for (int i = 0, count = userdatas.Length; i < count; i++)
            {
                if (userdatas[i].IntValue == data.IntValue + 1)
                {
                    m_IconCenter.CenterOn(userdatas[i].transform);
                    return;
                }
            }
        }
    }

    // 获取第一个可以通过钻石创建公会的VIP等级
    private VIP GetFirstGuildCreateVip()
    {
        // The scan starts at tier 1 and stops at the first missing record, so tier 0 is never
        // returned. For example, if tiers 1 to 3 cannot create by stone and tier 4 can, tier 4 is
        // returned. If none can, the result is null and the labels are left unchanged.
        for (int i = 1; i < RCD.m_Vip.Count; i++)
        {
            VIP vip = RCD.Vip((uint)i);

            if (vip == null)
            {
                break;
            }
            if (vip.CanCreateGuildByStone)
            {
                return vip;
            }
        }

        return null;
    }
}
