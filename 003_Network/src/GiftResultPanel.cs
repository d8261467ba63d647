/*
 * Shows the items a gift box yields after the client asks the server to open it. ToOpenGift sends
 * the request and remembers which gift is open. Server results arrive through
 * OnOpenGiftResultClient, which first registers temporary items for rewards that need one, then
 * fills either the few-item view or, from NeedMulNum results upward, the many-item view. Results
 * and open requests that arrive while a view is showing are held in m_CacheGiftResult or the
 * delayed-open fields, and OnCloseAniCallBack replays one of them after the close animation.
 * ClosePanel hides both views, destroys the generated item grids and removes the temporary items.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;

public class GiftResultPanel : PanelBase
{
    /// <summary>
    /// Result count at or above which the many-item view is used: 6 results go to the few view and
    /// 7 to the many view.
    /// </summary>
    public const int NeedMulNum = 7;
    public const int MaxUseNum = 5;

    public static GiftResultPanel Me;
    /// <summary>
    /// The constructor stores the instance in Me, which is how other code reaches this panel.
    /// </summary>
    public GiftResultPanel()
    {
        Me = this;
    }

    private GameObject m_GiftFewPanelObj;
    private GameObject m_FewParentObj;
    private GameObject m_GiftMulPanelObj;
    private GameObject m_MulParentObj;
    private GameObject m_GridObj;
    private GameObject m_FewResultMulObj;
    private UITable m_FewButtonTable;
    private GameObject m_MulPutIntObj;
    private GameObject m_MulAgainObj;
    private UIGrid m_MulButtonGrid;

    /// <summary>
    /// The gift currently being opened; the result views use it to compute the open-again count,
    /// and ClosePanel resets it to 0.
    /// </summary>
    private uint m_CurOpenThisid = 0;
    /// <summary>
    /// A single pending open request, where 0 means none; a later request made while a view is
    /// showing overwrites it.
    /// </summary>
    private uint m_DelayOpenThisid = 0;
    private bool m_DelayOpenMul = false;
    /// <summary>
    /// Ids of temporary items created for rewards; ClosePanel removes each of them from the item
    /// manager.
    /// </summary>
    private List<UInt32> m_TempItemThisids = new List<UInt32>();
    /// <summary>
    /// Results waiting for the panel object to exist or for the current view to close; they are
    /// served from index 0.
    /// </summary>
    private List<OpenGiftResultClientCmd> m_CacheGiftResult = new List<OpenGiftResultClientCmd>();

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedAdjustPanelDepth = true;
        base.OnPanelAttach();

        // Both views start hidden, and the PackageBagGrid object is the template cloned for each
        // reward slot.
        m_GiftFewPanelObj = CoreUtility.findGameObject(gameObject, "GiftFewPanel");
        m_GiftFewPanelObj.SetActive(false);
        m_GiftMulPanelObj = CoreUtility.findGameObject(gameObject, "GiftMulPanel");
        m_GiftMulPanelObj.SetActive(false);
        m_GridObj = CoreUtility.findGameObject(gameObject, "PackageBagGrid");
        m_FewParentObj = CoreUtility.findGameObject(m_GiftFewPanelObj, "Table");
        m_MulParentObj = CoreUtility.findGameObject(m_GiftMulPanelObj, "Table");

        m_FewResultMulObj = CoreUtility.findGameObjectX(m_GiftFewPanelObj, "Background.Sprite.Button.ButtonMul");
        m_FewButtonTable = CoreUtility.findGameObjectComponentX<UITable>(m_GiftFewPanelObj, "Background.Sprite.Button");
        m_MulButtonGrid = CoreUtility.findGameObjectComponentX<UIGrid>(m_GiftMulPanelObj, "Background.Button");
        m_MulPutIntObj = CoreUtility.findGameObjectX(m_GiftMulPanelObj, "Background.Button.Button");
        m_MulAgainObj = CoreUtility.findGameObjectX(m_GiftMulPanelObj, "Background.Button.ButtonMul");

        UIItemGridAgent agent = CoreUtility.findGameObjectComponent<UIItemGridAgent>(this.gameObject, "PackageBagGrid");
        // The agent's settings are copied into a UIItemGrid on the same object, and clicking it
        // shows temporary-item tips.
        UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
        if (grid)
        {
            grid.CopyFromAgent();
            grid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
        }
        // The close animation callback is where queued results and delayed opens are replayed.
        onCloseAniBack = OnCloseAniCallBack;
    }

    protected override void WantShowPanel()
    {
        if(m_CacheGiftResult.Count > 0)
        {
            // If the panel object is still missing, OnOpenGiftResultClient appends the same result
            // again before RemoveAt(0), so it stays queued but moves to the end: [A, B] becomes
            // [B, A].
            OnOpenGiftResultClient(m_CacheGiftResult[0]);
            m_CacheGiftResult.RemoveAt(0);
        }                
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The chest effect replays each time the panel is enabled.
        PlayGiftOpenEffect();
    }

    /// <summary>
    /// 主内容出现前播放宝箱出现特效
    /// </summary>
    void PlayGiftOpenEffect()
    {
        if (null == gameObject) { return; }

        GameObject effectObj = CoreUtility.findGameObjectX(gameObject, "GiftEffectPanel.GiftEffectOpen");
        if (null == effectObj) { return; }

        // Every sprite animation and tween under the effect is rewound before playing, so a repeat
        // open starts from the first frame.
        UISpriteAnimation[] anims = effectObj.GetComponentsInChildren<UISpriteAnimation>();
        foreach (UISpriteAnimation sp in anims)
        {
            sp.ResetToBeginning();
            sp.Play();
        }

        UITweener[] twns = effectObj.GetComponentsInChildren<UITweener>();
        foreach (UITweener twn in twns)
        {
            twn.ResetToBeginning();
            twn.PlayForward();
        }
    }

    public void ToDelayOpenGift(uint thisid, bool isMul)
    {
        // While either view is showing, only the newest request is kept for replay after close.
        // Otherwise the gift opens now, with the count from ToolTipPanel's GiftMaxOpenNum for a
        // multi open or 1 for a single open.
        if (m_GiftFewPanelObj.activeInHierarchy || m_GiftMulPanelObj.activeInHierarchy)
        {
            m_DelayOpenThisid = thisid;
            m_DelayOpenMul = isMul;
        }
        else
        {
            if (isMul)
            {
                ToOpenGift(thisid, ToolTipPanel.Me.GiftMaxOpenNum(thisid));
            }
            else
            {
                ToOpenGift(thisid, 1);
            }
        }
    }

    public void ToOpenGift(uint thisid, uint num)
    {
        ClientItemData id = TSingleton<ItemManager>.Me.GetItem(thisid);
        // Nothing is sent if the item is no longer in the item manager.
        if (id == null)
        {
            return;
        }
        RequestOpenMultiGiftCmd cmd = new RequestOpenMultiGiftCmd();
        cmd.this_id = thisid;
        // A requested count of 0 or 1 sends 1.
        if (num > 1)
        {
            cmd.num = num;
        }
        else
        {
            cmd.num = 1;
        }
        // The gift id is stored before sending so the result handlers can compute the open-again
        // count for it.
        m_CurOpenThisid = thisid;
        Network.Message.SendCommand(ClientCmdFirstNumber.ITEM_CLIENTCMD, item_command.REQUEST_OPEN_MULTI_GIFT_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// 设置多开宝箱的按钮提示数字，以及是否需要显示多开按钮
    /// </summary>
    void ResetMulButton()
    {
        ClientItemData id = TSingleton<ItemManager>.Me.GetItem(m_CurOpenThisid);
        if (id == null)
        {
            m_MulAgainObj.SetActive(false);
        }
        else
        {
            uint num = ToolTipPanel.Me.GiftMaxOpenNum(m_CurOpenThisid);
            // A count above 1 shows the again button, with the count formatted into the localized
            // ToolTips_UseMul text.
            if (num > 1)
            {
                m_MulAgainObj.SetActive(true);
                string str = Localization.Get("ToolTips_UseMul");
                str = string.Format(str, num);
                UIControlUtil.SetLabelText(m_MulAgainObj, "Label", str);
            }
        }
        // Repositioning lays the grid out again after the button's visibility changes.
        m_MulButtonGrid.Reposition();
    }


    /// <summary>
    /// Unlike OnOpenGiftResultClient, this queues the result when a view is already showing, so it
    /// waits for the close animation instead of replacing the visible contents.
    /// </summary>
    public void OnDelayOpenGiftResultClient(OpenGiftResultClientCmd cmd)
    {
        ShowPanel();
        // ShowPanel runs first. If the panel object still does not exist afterwards, the result is
        // cached for WantShowPanel or the close callback.
        if (null == gameObject)
        {
            m_CacheGiftResult.Add(cmd);
            return;
        }
        if (m_GiftFewPanelObj.activeInHierarchy
            || m_GiftMulPanelObj.activeInHierarchy)
        {
            m_CacheGiftResult.Add(cmd);
            return;
        }
        OnOpenGiftResultClient(cmd);
    }

    public void OnOpenGiftResultClient(OpenGiftResultClientCmd cmd)
    {
        ShowPanel();
        if (null == gameObject)
        {
            m_CacheGiftResult.Add(cmd);
            return;
        }

        // Temporary items are registered before the views are filled, because SetItemGridData
        // looks each reward up by item_this_id.
        AddThisids(cmd);

        // A count of 7 shows the many view, and a count of 3 shows the few view.
        if (cmd.count >= NeedMulNum)
        {
            m_GiftFewPanelObj.SetActive(false);
            m_GiftMulPanelObj.SetActive(true);
            ResetMulButton();
            OnAwardMany(cmd);
        }
        else
        {
            m_GiftFewPanelObj.SetActive(true);
            m_GiftMulPanelObj.SetActive(false);
            OnAwardFew(cmd);
        }
    }

    /// <summary>
    /// Rewrites item_this_id in the command itself when a reward has id 0, is money or experience,
    /// or has a MaxNumber other than 1. The new id points at a fresh temporary item whose count is
    /// set to the reward's item_num. Entries without an item data entry are left unchanged.
    /// </summary>
    void AddThisids(OpenGiftResultClientCmd cmd)
    {
        if (cmd.item != null)
        {
            for (int i = 0, imax = cmd.item.Length; i < imax; i++)
            {
                ItemDataEntry etr = RCD.ItemDataEntry(cmd.item[i].item_base_id);
                if (etr != null)
                {
                    if (cmd.item[i].item_this_id == 0)
                    {
                        cmd.item[i].item_this_id = TSingleton<ItemManager>.Me.AddTempItemByBaseId(cmd.item[i].item_base_id);
                        ClientItemData id = TSingleton<ItemManager>.Me.GetTempItem(cmd.item[i].item_this_id);
                        if (id != null)
                        {
                            id.ServerData.item_base.num = cmd.item[i].item_num;
                        }
                        m_TempItemThisids.Add(cmd.item[i].item_this_id);
                    }
                    else if (ItemUtil.IsMoneyOrExp(cmd.item[i].item_base_id) || 1 != etr.MaxNumber)
                    {
                        // 由于服务器传回的钱和经验的this_id不正确，会导致物品提示中金钱显示为0，所以在此重置这两种金钱和经验的this id
                        cmd.item[i].item_this_id = TSingleton<ItemManager>.Me.AddTempItemByBaseId(cmd.item[i].item_base_id);
                        ClientItemData id = TSingleton<ItemManager>.Me.GetTempItem(cmd.item[i].item_this_id);
                        if (id != null)
                        {
                            id.ServerData.item_base.num = cmd.item[i].item_num;
                        }
                        m_TempItemThisids.Add(cmd.item[i].item_this_id);
                    }
                }
            }
        }
    }

    void OnAwardFew(OpenGiftResultClientCmd cmd)
    {
        if (cmd.item != null)
        {
            uint num = ToolTipPanel.Me.GiftMaxOpenNum(m_CurOpenThisid);
            // The again button appears only when more than one gift can be opened and more than
            // one reward came back.
            if (num > 1 && cmd.item.Length > 1)
            {
                m_FewResultMulObj.SetActive(true);
                string str = Localization.Get("ToolTips_UseMul");
                str = string.Format(str, num);
                UIControlUtil.SetLabelText(m_FewResultMulObj, "Label", str);
            }
            else
            {
                m_FewResultMulObj.SetActive(false);
            }
            m_FewButtonTable.Reposition();

            UISprite spt = CoreUtility.findGameObjectComponent<UISprite>(m_GiftFewPanelObj, "Background");
            // The background is sized by reward count: 1 gives 235x223, 2 or 3 give 335x223, and 4
            // or more give 335x323.
            if (1 == cmd.item.Length)
            {
                spt.width = 235;
                spt.height = 223;
            }
            else if (3 >= cmd.item.Length)
            {
                spt.width = 335;
                spt.height = 223;
            }
            else
            {
                spt.width = 335;
                spt.height = 323;
            }

            string stname = "";
            // Slots are named Item_0, Item_1 and so on. A missing slot is cloned from the template
            // grid, so existing children are reused across opens.
            for (int i = 0, imax = cmd.item.Length; i < imax; i++)
            {
                stname = "Item_" + i.ToString();
                GameObject obj = CoreUtility.findGameObject(m_FewParentObj, stname);
                if (null == obj)
                {
                    obj = NGUITools.AddChild(m_FewParentObj, m_GridObj);
                    obj.name = stname;
                }
                if (null != obj)
                {
                    obj.SetActive(true);
                    SetItemGridData(obj, cmd.item[i]);
                }
            }
            // Slots left over from a larger earlier result are hidden by walking the names from
            // Item_n until one is not found; with 3 rewards, Item_3 and Item_4 are hidden if they
            // exist.
            int j = cmd.item.Length;
            stname = "Item_" + j.ToString();
            GameObject jobj = CoreUtility.findGameObject(m_FewParentObj, stname);
            while (null != jobj)
            {
                jobj.SetActive(false);
                j++;
                stname = "Item_" + j.ToString();
                jobj = CoreUtility.findGameObject(m_FewParentObj, stname);
            }
        }
        ResetPosition(m_FewParentObj);
    }

    void SetItemGridData(GameObject obj, OpenGiftResultItem data)
    {
        // Real items are checked first, then the temporary items created by AddThisids. A reward
        // found in neither returns without touching the grid.
        ClientItemData id = TSingleton<ItemManager>.Me.GetItem(data.item_this_id);
        if (null == id)
        {
            id = TSingleton<ItemManager>.Me.GetTempItem(data.item_this_id);
        }
        if (id == null)
        {
            return;
        }

        UIItemGrid grd = obj.GetComponent<UIItemGrid>();
        if (null != grd)
        {
            grd.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
            grd.SetGridItem(id);
        }
    }

    /// <summary>
    /// Uses the same slot reuse and hiding as OnAwardFew, without the again button or background
    /// sizing.
    /// </summary>
    void OnAwardMany(OpenGiftResultClientCmd cmd)
    {
        if (cmd.item != null)
        {
            string stname = "";
            for (int i = 0, imax = cmd.item.Length; i < imax; i++)
            {
                stname = "Item_" + i.ToString();
                GameObject obj = CoreUtility.findGameObject(m_MulParentObj, stname);
                if (null == obj)
                {
                    obj = NGUITools.AddChild(m_MulParentObj, m_GridObj);
                    obj.name = stname;
                }
                if (null != obj)
                {
                    obj.SetActive(true);
                    SetItemGridData(obj, cmd.item[i]);
                }
            }
            int j = cmd.item.Length;
            stname = "Item_" + j.ToString();
            GameObject jobj = CoreUtility.findGameObject(m_MulParentObj, stname);
            while (null != jobj)
            {
                jobj.SetActive(false);
                j++;
                stname = "Item_" + j.ToString();
                jobj = CoreUtility.findGameObject(m_MulParentObj, stname);
            }
        }
        ResetPosition(m_MulParentObj);
    }

    public override void ClosePanel()
    {
        m_CurOpenThisid = 0;

        // Without a panel object there is nothing to hide or destroy, so only the base close runs.
        if (null == gameObject)
        {
            base.ClosePanel();
            return;
        }
        m_GiftFewPanelObj.SetActive(false);
        m_GiftMulPanelObj.SetActive(false);

        // Destroying the generated slots means the next result clones fresh ones from the
        // template.
        CoreUtility.DestroyAllChildrenImmediate(m_FewParentObj);
        CoreUtility.DestroyAllChildrenImmediate(m_MulParentObj);

        // Temporary items are removed here, after the grids that display them have been destroyed.
        for (int i = 0, imax = m_TempItemThisids.Count; i < imax; i++)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItemThisids[i]);
        }

        base.ClosePanel();
    }

    void OnCloseAniCallBack()
    {
        // A cached result takes priority over a delayed open, and only one of them is served per
        // close. The delayed id is cleared after its request is sent.
        if (m_CacheGiftResult.Count > 0)
        {
            OnOpenGiftResultClient(m_CacheGiftResult[0]);
            m_CacheGiftResult.RemoveAt(0);
        }
        else if (m_DelayOpenThisid != 0)
        {
            ToOpenGift(m_DelayOpenThisid, m_DelayOpenMul ? ToolTipPanel.Me.GiftMaxOpenNum(m_DelayOpenThisid) : 1u);
            m_DelayOpenThisid = 0;
        }
    }

    void OnMulAgain()
    {
        // Opens the current gift again with its maximum count.
        ToOpenGift(m_CurOpenThisid, ToolTipPanel.Me.GiftMaxOpenNum(m_CurOpenThisid));
    }

    public static void ResetPosition(GameObject tableObj)
    {
        if (null == tableObj) return;
        // Lays out the table first, then resets the enclosing scroll view so the view matches the
        // new layout.
        UITable table = tableObj.GetComponent<UITable>();
        if (table)
        {
            table.Reposition();
            UIScrollView scrollView = tableObj.GetComponentInParent<UIScrollView>();
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }
    }
}
