/*
 * Lists the configured titles of one category, chosen with a toggle group, and lets the player
 * equip or unequip a title they own. Awake caches the hidden row template and the table and
 * subscribes to toggle changes. OnEnable resets to the VIP_Level category and requests every title
 * from the server. FillTitleList rebuilds the rows from titles that are in time and of the current
 * type, marking owned and equipped ones. The equip buttons read the title id from the row's user
 * data and send SelectTitleClientCmd, where id 0 means unequip.
 */
using System;
using UnityEngine;
using Network;
using Protocol;

public class SocialSubPanel_Title : SubPanelBase
{
    /// <summary>
    /// Invalid acts as "nothing shown", so the first toggle change always rebuilds the list.
    /// </summary>
    RoleTitleType m_RoleTitleType = RoleTitleType.Invalid;
    private UITable m_TableParent;
    private GameObject m_templateTitleGrid;

    public override void Awake()
    {
        base.Awake();

        m_templateTitleGrid = CoreUtility.findGameObjectX(gameObject, "ClipPanel.TitleGrid");
        // The template stays hidden; FillTitleList clones it and activates each clone.
        m_templateTitleGrid.SetActive(false);
        m_TableParent = CoreUtility.findGameObjectComponentX<UITable>(gameObject, "ClipPanel.Table");

        NGUIX_ToggleGroupValueChanged tglChangedGroup = CoreUtility.findGameObjectComponent<NGUIX_ToggleGroupValueChanged>(gameObject, "TitleToggleGroup");
        tglChangedGroup.onGroupValueChange.Add(new EventDelegate(delegate ()
        {
            OnTitleToggleGroupChanged(tglChangedGroup.CurrentActiveToggle);
        }));
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Reset before selecting the toggle so that OnTitleToggleGroupChanged rebuilds even if
        // VIP_Level was the last category shown.
        m_RoleTitleType = RoleTitleType.Invalid;
        UIToggle tgl = CoreUtility.findGameObjectComponentX<UIToggle>(gameObject, "TitleToggleGroup.Toggle_" + ((int)RoleTitleType.VIP_Level).ToString());
        if (null != tgl)
        {
            tgl.value = true;
            OnTitleToggleGroupChanged(tgl);
        }
        Message.SendCommand(ClientCmdFirstNumber.TITLE_CLIENTCMD, (ushort)title_command.GET_ALL_TITLE_CLIENTCMD_C);
    }

    void OnTitleToggleGroupChanged(UIToggle curToggle)
    {
        if (null == curToggle)
        {
            return;
        }

        // Each toggle's user data IntValue holds the RoleTitleType it stands for; choosing the
        // same type again is ignored.
        RoleTitleType title = (RoleTitleType)curToggle.GetComponent<NGUIX_UIUserData>().IntValue;
        if (title == m_RoleTitleType)
        {
            return;
        }

        m_RoleTitleType = title;

        FillTitleList();
    }

    public void FillTitleList()
    {
        if (null == m_TableParent)
        {
            return;
        }
        // The rows are cleared before the player check, so a missing player component leaves an
        // empty list.
        CoreUtility.DestroyAllChildrenImmediate(m_TableParent.gameObject);

        MainPlayerLogicDataSetComponent playerComp = EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent>();
        if (null == playerComp)
        {
            return;
        }
        uint curTitle = playerComp.GetValueT<uint>("RoleTitleId", 0);

        foreach (Title data in RCD.m_Title.Values)
        {
            if (!data.IsInTime)
            {
                continue;
            }

            if (data.Type != (int)m_RoleTitleType)
            {
                continue;
            }

            GameObject obj = NGUITools.AddChild(m_TableParent.gameObject, m_templateTitleGrid);
            obj.SetActive(true);

            // A title is owned if the player's RoleTitle list contains its id, and equipped if
            // RoleTitleId equals it.
            SetTitleGrid(obj, data, playerComp.RoleTitle.Contains(data.Id), curTitle == data.Id);
        }

        // Lays out the new rows, then scrolls the enclosing view back to its start.
        m_TableParent.Reposition();

        UIScrollView scrollView = m_TableParent.GetComponentInParent<UIScrollView>();
        if (scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Stores the title id on the row so that the button handlers can find it through
    /// GetComponentInParent.
    /// </summary>
    void SetTitleGrid(GameObject obj, Title title, bool got, bool equiped)
    {
        NGUIX_UIUserData userData = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
        userData.IntValue = (int)title.Id;

        UISprite icon = CoreUtility.findGameObjectComponent<UISprite>(obj, "TitleName");
        // If the atlas is not loaded yet, it is requested by name instead.
        UIAtlas atlas = PanelManager.GetAtlas(title.TitleAtlas);
        if (null != atlas)
        {
            icon.atlas = atlas;
        }
        else
        {
            icon.requestAtlas(title.TitleAtlas);
        }

        UISpriteAnimation anim = CoreUtility.AttachUniqueComponent<UISpriteAnimation>(icon.gameObject);
        // A non-zero Framerate plays an animation using TitleImage as the frame name prefix; zero
        // shows TitleImage as a static sprite.
        if(title.Framerate != 0)
        {
            anim.enabled = true;
            anim.namePrefix = title.TitleImage;
            anim.framesPerSecond = (int)title.Framerate;
            anim.RebuildSpriteList();
            anim.Play();
        }
        else
        {
            anim.enabled = false;
            icon.spriteName = title.TitleImage;
        }

        CoreUtility.findGameObjectComponent<UILabel>(obj, "TitleTips").text = "[4C4C4C]" + title.Tips;

        // Fills the eight labels Property_0 to Property_7 from getPropertyText.
        for(int i = 0; i < 8; ++i)
        {
            string propertyText = title.getPropertyText(i);
            CoreUtility.findGameObjectComponentX<UILabel>(obj, "PropertyGroup.Property_" + i.ToString()).text = "[4C4C4C]" + propertyText;
        }
        // Owned and not equipped shows Equip; owned and equipped shows UnEquip and the equipped
        // flag; unowned titles show none of these.
        CoreUtility.findGameObject(obj, "EquipButton").SetActive(got && !equiped);
        CoreUtility.findGameObject(obj, "UnEquipButton").SetActive(got && equiped);
        CoreUtility.findGameObject(obj, "EquipedFlag").SetActive(got && equiped);
    }

    void OnEquipButtonClick(GameObject obj)
    {
        if(null == obj)
        {
            return;
        }
        // Finds the row's user data from the clicked button; id 0 is rejected.
        NGUIX_UIUserData userData = obj.GetComponentInParent<NGUIX_UIUserData>();
        if(null == userData || userData.IntValue == 0)
        {
            return;
        }

        MainPlayerLogicDataSetComponent playerComp = EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent>();
        if(null == playerComp)
        {
            return;
        }
        //玩家身上必须有该称谓才能装备
        if(!playerComp.RoleTitle.Contains((uint)userData.IntValue))
        {
            return;
        }

        // No request is sent when this title is already equipped.
        if ((int)playerComp.GetValueT<uint>("RoleTitleId", 0) == userData.IntValue)
        {
            return;
        }

        SelectTitleClientCmd cmd = new SelectTitleClientCmd();
        // The title id is narrowed to ushort for the command.
        cmd.select_id = (ushort)userData.IntValue;
        Message.SendCommand(ClientCmdFirstNumber.TITLE_CLIENTCMD, (ushort)title_command.SELECT_TITLE_CLIENTCMD_C, cmd);
    }

    void OnUnEquipButtonClick(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        NGUIX_UIUserData userData = obj.GetComponentInParent<NGUIX_UIUserData>();
        if (null == userData || userData.IntValue == 0)
        {
            return;
        }

        MainPlayerLogicDataSetComponent playerComp = EntityManager.Me.GetPlayerComponent<MainPlayerLogicDataSetComponent>();
        if (null == playerComp)
        {
            return;
        }
        //玩家身上必须有该称谓才能装备
        if (!playerComp.RoleTitle.Contains((uint)userData.IntValue))
        {
            return;
        }

        // Only the currently equipped title can be unequipped; sending select_id 0 clears it.
        if ((int)playerComp.GetValueT<uint>("RoleTitleId", 0) != userData.IntValue)
        {
            return;
        }

        SelectTitleClientCmd cmd = new SelectTitleClientCmd();
        cmd.select_id = (ushort)0;
        Message.SendCommand(ClientCmdFirstNumber.TITLE_CLIENTCMD, (ushort)title_command.SELECT_TITLE_CLIENTCMD_C, cmd);
    }
}
