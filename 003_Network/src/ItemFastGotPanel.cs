/*
 * Shows where an item or resource can be obtained. A record chosen by ItemFastGotType supplies a
 * title, an icon, a description and up to five source rows. Each row is a button that opens a
 * named panel and closes this one. Show may run before the panel's GameObject exists; the
 * requested type and item are then kept and replayed from WantShowPanel. Two static helpers map
 * specific chest base ids to other base ids and to fetch types.
 */
using System;
using UnityEngine;

//快速获得

public class ItemFastGotPanel : PanelBase
{
    public static ItemFastGotPanel Me;
    /// <summary>
    /// Hidden template row; Show clones it once for each visible source row.
    /// </summary>
    private GameObject m_ButtonGrid;
    private UIScrollView m_ClipPanel;
    private UITable m_ClipTable;
    private UISprite m_ItemIcon;

    /// <summary>
    /// Pending request stored when Show runs before the GameObject exists; WantShowPanel replays it
    /// when the type is nonzero.
    /// </summary>
    private ItemFastGotType m_tempItemFastGotType;
    private uint m_tempItemBaseId;

    public ItemFastGotPanel()
    {
        Me = this;
    }

    // Use this for initialization
    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedShowPlayerCurrency = false;
        IsNeedCullColliderEvent = false;
        base.OnPanelAttach();
        m_ButtonGrid = CoreUtility.findGameObject(gameObject, "ButtonGrid");
        m_ButtonGrid.SetActive(false);
        m_ClipPanel = CoreUtility.findGameObjectComponent<UIScrollView>(gameObject, "ClipPanel");
        m_ClipTable = CoreUtility.findGameObjectComponent<UITable>(m_ClipPanel.gameObject, "Table");
        m_ItemIcon = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "ItemIcon");
    }
    
    protected override void WantShowPanel()
    {
        base.WantShowPanel();

        if (m_tempItemFastGotType != 0)
        {
            Show(m_tempItemFastGotType, m_tempItemBaseId);
        }
    }

    public void Show(ItemFastGotType id)
    {
        Show(id, 0);
    }

    /// <summary>
    /// Sets the item icon and its quality frame for item_base_id. With no item entry, both frames
    /// are hidden and the icon set from the record is left unchanged. Otherwise, quality above 3
    /// shows the animated frame and lower qualities show the static one.
    /// </summary>
    void SetItemIcon(uint item_base_id)
    {
        ItemDataEntry data = RCD.ItemDataEntry(item_base_id);
        UISprite Frame = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "ItemIcon.QualityFrame");
        UISprite FrameLow = CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "ItemIcon.QualityFrameLow");
        if (null == data)
        {
            Frame.enabled = false;
            FrameLow.enabled = false;
            return;
        }

        IconSource iconSource = RCD.IconSouce(item_base_id);
        if (null != iconSource)
        {
            UIControlUtil.SetSprite(gameObject, "ItemIcon", iconSource.Imageset, iconSource.Image);
        }

        if (data.Quality > 3)
        {
            if (Frame)
            {
                string prefix = ItemUtil.GetQualityFrameNamePrefix(data.Quality);
                Frame.enabled = !string.IsNullOrEmpty(prefix);
                Frame.spriteName = prefix + "1";
                UISpriteAnimation spriteAnimation = Frame.GetComponent<UISpriteAnimation>();
                spriteAnimation.namePrefix = prefix;
            }
            if (FrameLow)
            {
                FrameLow.enabled = false;
            }
        }
        else
        {
            if (Frame)
            {
                Frame.enabled = false;
            }
            if (FrameLow)
            {
                FrameLow.enabled = true;
                FrameLow.spriteName = ItemUtil.GetQualityFrameNameLow(data.Quality);
            }
        }
    }

    public void Show(ItemFastGotType id, uint item_base_id)
    {
        // A missing record closes the panel, while a missing player returns without showing or
        // closing it.
        ItemFastGotRecord data = RCD.SelectDic<int, ItemFastGotRecord>((int)id);
        if(null == data)
        {
			ClosePanel();
            return;
        }
        
        EntityBaseComponent me = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if(null == me)
        {
            return;
        }

        // ShowPanel may not have created the GameObject yet; in that case the request is stored
        // and WantShowPanel calls Show again later.
        ShowPanel();
        
        if (!gameObject)
        {
            m_tempItemFastGotType = id;
            m_tempItemBaseId = item_base_id;
            return;
        }

        UIControlUtil.SetSprite(gameObject, "ItemIcon", data.ImageSet, data.Image);
		SetItemIcon(item_base_id);

        UIControlUtil.SetLabelText(gameObject, "Title", data.Name + " " + Localization.Get("Text_FetchWay"));
        // Clears rows left from an earlier Show before the new ones are added.
        CoreUtility.DestroyAllChildrenImmediate(m_ClipTable.gameObject);

        string desc = data.Desc.Replace("[n]", "\n");
        UIControlUtil.SetLabelText(this.gameObject, "Desc", desc);

        uint level = me.GetValueT<uint>("Level", 0);
        // Rows 1 to 5 are read in order, and the loop stops at the first empty text, so later rows
        // are never shown. A row whose limit level is above the player's level is skipped but does
        // not stop the loop. Each shown row's user data holds the target panel name that
        // OnGotoButtonClick reads.
        for(int i = 1; i <= 5; ++i)
        {
            string text = data.GetText(i);
            if(string.IsNullOrEmpty(text))
            {
                break;
            }
            uint limitLevel = data.GetLimitLevel(i);
            if(level >= limitLevel)
            {
                text = text.Replace("[n]", "\n");
                GameObject obj = NGUITools.AddChild(m_ClipTable.gameObject, m_ButtonGrid);
                NGUIX_UIUserData comp = CoreUtility.AttachUniqueComponent<NGUIX_UIUserData>(obj);
                comp.StringValue = data.GetPanelName(i);
                UIControlUtil.SetLabelText(obj, "GetTextDesc", text);
                obj.SetActive(true);
            }
        }
        m_ClipTable.Reposition();
        m_ClipPanel.ResetPosition();
    }

    void ShowGoldFetch()
    {
        Show(ItemFastGotType.Gold);
    }

    /// <summary>
    /// The clicked button sits inside a row, so the target is read from the parent's user data as a
    /// panel name with an optional page after a dot. "Name" opens the panel normally and "Name.2"
    /// opens page 2. "Name.x" fails to parse, which sets subpage to 0 and opens page 0. An unknown
    /// panel name leaves this panel open.
    /// </summary>
    void OnGotoButtonClick(GameObject go)
    {
        if(null == go || null == go.transform.parent)
        {
            return;
        }
        NGUIX_UIUserData comp = go.transform.parent.GetComponent<NGUIX_UIUserData>();
        if(null == comp || string.IsNullOrEmpty(comp.StringValue))
        {
            return;
        }

        string[] subString = comp.StringValue.Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);
        if(null == subString || subString.Length <= 0)
        {
            return;
        }
        
        PanelBase panel = PanelManager.GetPanel(subString[0]);
        if(null == panel)
        {
            return;
        }
        
        int subpage = -1;
        if(subString.Length > 1)
        {
            int.TryParse(subString[1], out subpage);
        }

        if(subpage >= 0)
        {
            panel.ShowPanelSubPage(subpage);
        }
        else
        {
            panel.ShowPanel();
        }

        ClosePanel();
    }

    /// <summary>
    /// Maps seven fixed chest base ids to their paired base ids; any other id returns 0.
    /// </summary>
    public static uint ChestToKey(uint baseId)
    {
        switch (baseId)
        {
            case 4030:
                return 4034;
            case 4031:
                return 4035;
            case 4032:
                return 4036;
            case 4033:
                return 4037;
            case 4145:
                return 4148;
            case 4146:
                return 4149;
            case 4147:
                return 4150;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Only three chest base ids have a fetch type; every other id returns ItemFastGotType.None.
    /// </summary>
    public static ItemFastGotType ChestToType(uint baseId)
    {
        switch (baseId)
        {
            case 4145:
                return ItemFastGotType.BronzeKey2;
            case 4146:
                return ItemFastGotType.SilverKey2;
            case 4147:
                return ItemFastGotType.GlodKey2;
            default:
                return ItemFastGotType.None;
        }        
    }
}
