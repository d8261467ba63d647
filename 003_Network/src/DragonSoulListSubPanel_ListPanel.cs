/*
 * Builds the dragon soul list view: a sorted, scrollable table with one cell for each soul that
 * DragonSoulManager holds, cloned from a hidden template, plus the equip positions showing the
 * equipped souls or a level lock. Each time the panel is enabled, both parts are rebuilt from the
 * manager, and the list panel's model display is switched on and off along with this panel. Table
 * cells store a soul's this_id in NGUIX_UIUserData, and equip positions are looked up by slot
 * index. The click handlers turn either one into soul data and pass it to
 * DragonSoulListPanel.ShowCurrDragonSoulPanel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonSoulListSubPanel_ListPanel : SubPanelBase
{
    GameObject m_templateDragonSoulGrid;
    UITable m_TableParent;

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();

        // The template stays inactive, and each clone is activated on its own. InitTemplateBySoul
        // writes into the template itself.
        m_templateDragonSoulGrid = CoreUtility.findGameObjectX(gameObject, "DragonSoulListClipPanel.DragonSoulGrid");
        m_templateDragonSoulGrid.SetActive(false);

        m_TableParent = CoreUtility.findGameObjectComponentX<UITable>(gameObject, "DragonSoulListClipPanel.TableParent");

        // 右侧龙魂装备区,给以下三个填充上idx以便进行模型刷新
        for (int i = 0; i < DragonSoulManager.MAX_EQUIPED_DRAGON_SOUL_COUNT; ++i)
        {
            GameObject soulObj = CoreUtility.findGameObjectX(gameObject, "DragonEquipPackage.Position_" + i.ToString());

            if (null != soulObj)
            {
                // SetEquipedDragonSoul later reads this DragonSoulDataSlot with GetComponent, so
                // it has to be attached here first.
                DragonSoulDataSlot soulSlot = CoreUtility.AttachUniqueComponent<DragonSoulDataSlot>(soulObj);
                if (null != soulSlot)
                {
                    soulSlot.DragDropData.ExtParam1 = i;
                }
            }
        }
    }

    // 使用某一个龙灵填充Template的通用方法
    public GameObject InitTemplateBySoul(ushort soulId)
    {
        // Returns the shared template object, not a copy, so each call overwrites the previous
        // contents. It returns null when there is no main player.
        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mainPlayer)
        {
            return null;
        }
        // The role selects the icon variant in SetDragonSoulGrid; Role_Num is the value used when
        // the player has none.
        Role role = mainPlayer.GetValueT<Role>("Role", Role.Role_Num);

        SetDragonSoulGrid(TSingleton<DragonSoulManager>.Me.getDsDataByThisId(soulId), m_templateDragonSoulGrid, role);
        return m_templateDragonSoulGrid;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        DragonSoulListPanel.Me.ShowDragonSoulListModel(true);

        FillDragonSoulList();
        FillEquipedDragonSoul();
    }


    public override void OnDisable()
    {
        base.OnDisable();
        DragonSoulListPanel.Me.ShowDragonSoulListModel(false);
    }

    void OnDragonSoulGridClick(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        NGUIX_UIUserData ud = obj.GetComponent<NGUIX_UIUserData>();
        if (ud == null)
        {
            return;
        }

        // IntValue is the soul's this_id, written by SetDragonSoulGrid.
        ushort soulId = (ushort)ud.IntValue;
        DragonSoulData soulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(soulId);
        if (soulData == null)
        {
            return;
        }
        DragonSoulListPanel.Me.ShowCurrDragonSoulPanel(soulData, DragonSoulListPanel.DragonSoulShowType.DragonSoulShowType_Normal);
    }

    // 点击装备栏的龙魂模型
    void OnDragonSoulModelClick(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        NGUIX_UIUserData ud = obj.GetComponent<NGUIX_UIUserData>();
        if (ud == null)
        {
            return;
        }

        // Here IntValue is read as an equip position index, not a soul id, and is mapped through
        // EquipDragonSoulThisId.
        ushort soulId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[ud.IntValue];

        DragonSoulData soulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(soulId);
        if (soulData == null)
        {
            return;
        }

        DragonSoulListPanel.Me.ShowCurrDragonSoulPanel(soulData, DragonSoulListPanel.DragonSoulShowType.DragonSoulShowType_Normal);
    }

    public void FillEquipedDragonSoul()
    {
        SetEquipedDragonSoul(0);
        SetEquipedDragonSoul(1);
        SetEquipedDragonSoul(2);
    }

    int[] m_DragonSoulEquipLevelLimit = new int[DragonSoulManager.MAX_EQUIPED_DRAGON_SOUL_COUNT];

    /// <summary>
    /// A filled position shows the stars, name, power and model. An empty position clears the drag
    /// id and the model, then shows the lock label while the player's level is below SoulOpenLevel
    /// for that index. For example, with an open level of 30 and a player at level 25, the label
    /// reads 30 followed by the LevelToOpen text. Without a player component, the level counts as
    /// 0.
    /// </summary>
    void SetEquipedDragonSoul(int idx)
    {
        GameObject obj = CoreUtility.findGameObjectX(gameObject, "DragonEquipPackage.Position_" + idx.ToString());
        if (null == obj)
            return;

        DragonSoulDataSlot DragDropSlot = obj.GetComponent<DragonSoulDataSlot>();

        ushort soulId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId[idx];
        DragonSoulData soulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(soulId);
        GameObject info = CoreUtility.findGameObject(obj, "StarNum");
        GameObject lockLimit = CoreUtility.findGameObject(obj, "LockLimit");

        if (soulData != null)
        {
            DragDropSlot.DragDropData.ItemId = soulData.this_id;
            info.SetActive(true);
            lockLimit.SetActive(false);
            info.GetComponent<UILabel>().text = soulData.StarNum.ToString();
            CoreUtility.findGameObjectComponent<UILabel>(info, "Name").text = soulData.Entry.Name;
            CoreUtility.findGameObjectComponent<UILabel>(info, "AttackPower").text = soulData.power.ToString();

            DragonSoulListPanel.Me.SetListDragonSoulModel(idx, soulData);
        }
        else
        {
            DragDropSlot.DragDropData.ItemId = 0;
            DragonSoulListPanel.Me.SetListDragonSoulModel(idx, null);
            info.SetActive(false);
            uint curplayerLevel = 0;
            EntityBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null !=  mainPlayer)
            {
                curplayerLevel = mainPlayer.GetValueT<uint>("Level", 0);
            }

            uint limitLevel = DragonSoulManager.SoulOpenLevel((byte)idx);
            if (curplayerLevel < limitLevel)
            {
                lockLimit.SetActive(true);
                lockLimit.GetComponent<UILabel>().text = limitLevel + Localization.Get("LevelToOpen");
            }
            else
            {
                lockLimit.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Souls are sorted by equip index ascending, then star count descending, then level
    /// descending, then base_id ascending. For example, two souls with the same equip index and 5
    /// and 3 stars put the 5-star soul first.
    /// </summary>
    public static int DragonSoulCompare(DragonSoulData soul1, DragonSoulData soul2)
    {
        byte soul1equp = TSingleton<DragonSoulManager>.Me.DragonSoulEquipedIndex(soul1.this_id);
        byte soul2equp = TSingleton<DragonSoulManager>.Me.DragonSoulEquipedIndex(soul2.this_id);

        if (soul1equp != soul2equp)
        {
            return soul1equp.CompareTo(soul2equp);
        }

        uint soul1Star = soul1.StarNum;
        uint soul2Star = soul2.StarNum;

        if (soul1Star != soul2Star)
        {
            return soul2Star.CompareTo(soul1Star);
        }

        if (soul1.level != soul2.level)
        {
            return soul2.level.CompareTo(soul1.level);
        }
        return soul1.base_id.CompareTo(soul2.base_id);
    }

    public void FillDragonSoulList()
    {
        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mainPlayer)
        {
            return;
        }
        Role role = mainPlayer.GetValueT<Role>("Role", Role.Role_Num);

        // Sorts a copy of the values, so the manager's collection keeps its order.
        List<DragonSoulData> arrList = new List<DragonSoulData>(TSingleton<DragonSoulManager>.Me.DragonSoulData.Values);
        arrList.Sort(DragonSoulCompare);

        // Old cells are destroyed immediately, not at the end of the frame, so Reposition lays out
        // only the new clones.
        CoreUtility.DestroyAllChildrenImmediate(m_TableParent.gameObject);

        int idx = 0;
        foreach (DragonSoulData soulData in arrList)
        {
            GameObject obj = NGUITools.AddChild(m_TableParent.gameObject, m_templateDragonSoulGrid);
            // Names follow the sorted position, starting at DragonSoulGrid_0.
            obj.name = "DragonSoulGrid_" + idx.ToString();

            idx++;
            obj.SetActive(true);

            DragonSoulDataGrid soulGrid = CoreUtility.AttachUniqueComponent<DragonSoulDataGrid>(obj);

            soulGrid.DragDropData.ItemId = soulData.this_id;

            SetDragonSoulGrid(soulData, obj, role);
        }
        // After the table is laid out, the enclosing scroll view, if there is one, is scrolled
        // back to its start.
        m_TableParent.Reposition();

        UIScrollView panelScrollView = m_TableParent.GetComponentInParent<UIScrollView>();
        if (panelScrollView)
        {
            panelScrollView.ResetPosition();
        }
    }

    void SetDragonSoulGrid(DragonSoulData soul, GameObject obj, Role role)
    {
        // 添加低层数据对应的Index、Id，以便操作的时候统一处理
        NGUIX_UIUserData ud = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
        // The ushort this_id goes into IntValue and base_id into LongValue.
        ud.IntValue = soul.this_id;
        ud.LongValue = soul.base_id;

        CoreUtility.findGameObjectComponent<UILabel>(obj, "Level").text = "Lv" + soul.level.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(obj, "StarNum").text = soul.StarNum.ToString();
        CoreUtility.findGameObjectComponent<UILabel>(obj, "QualityStep").text = Localization.Get("Soul_Quality" + soul.quality.ToString());
        // The background depends only on the soul's group, while the icon is indexed by group
        // first and role second.
        obj.GetComponent<UISprite>().spriteName = ItemUtil.dragonSoulIconBg[(int)soul.Entry.Group];
        CoreUtility.findGameObjectComponent<UISprite>(obj, "Icon").spriteName = ItemUtil.dragonSoulIcon[(int)soul.Entry.Group][(int)role];

        CoreUtility.findGameObject(obj, "EquipFalg").SetActive(TSingleton<DragonSoulManager>.Me.IsDragonSoulEquiped(soul.this_id));
    }
}
