/*
 * Drives the screens shown around an instance's end: a failure panel, an arena start countdown, a
 * four-card award lottery and a damage-and-loot result view. Each countdown runs on
 * UtilGlobalTimer callbacks that change a field and refresh a label or texture, and is removed
 * before the panel closes or the instance is exited. The lottery chains tween completion
 * callbacks: flip, gather, spread, enable clicks, then auto-pick after a delay. The damage view
 * expects OnSyncTeamInstanceLostAwardClient to fill m_item before OnInstanceResultSucceed, which
 * sorts, trims and displays it as temporary items.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using System;

/// <summary>
/// 副本结果界面
/// </summary>
public class InstanceFailResultPanel : PanelBase
{
    /// <summary>
    /// Assigned in the constructor, so it points at the most recently constructed instance.
    /// </summary>
    public static InstanceFailResultPanel Me;

    UILabel m_LastTimeLabel;
    /// <summary>
    /// Seconds left before the automatic exit; each timer tick lowers it by 0.2 and the label shows
    /// it truncated to whole seconds.
    /// </summary>
    float m_LastTime;


    public InstanceFailResultPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();

        // ShowPanel and RetCityLastTime write to this label, so the panel must be attached before
        // either runs.
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "lastTime");
    }

    // 副本结束,显示结果
    public void InstanceResultFail()
    {
        // The show is skipped while the panel is already visible, so repeated failure notices do
        // not queue another show; otherwise the panel opens after a 2 second delay.
        if (false == visible)
        {
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(2.0f, ShowPanel, true);
        }
    }

    public override void ShowPanel()
    {
        // In a Rest map field the panel is not shown and no countdown starts.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
        {
            return;
        }
        base.ShowPanel();

        // The cast to UnityEngine.Object uses Unity's overloaded null check, so a destroyed object
        // also counts as null here.
        if (null == (UnityEngine.Object)gameObject)
        {
            return;
        }

        // The countdown starts at 10; the uint cast drops the fraction, so 9.8 is displayed as 9.
        m_LastTime = 10;
        string str = Localization.Get("Result_LastSecond");
        str = string.Format(str, (uint)m_LastTime);
        m_LastTimeLabel.text = str;

        // RetCityLastTime then runs every 0.2 seconds until RetCityMap removes it, about 50 ticks
        // for the 10 seconds.
        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, RetCityLastTime, false);
    }

    public void RetCityLastTime()
    {
        m_LastTime -= 0.2f;

        // The exit happens only once the value goes below zero; between 0.99 and 0 the label still
        // shows 0.
        if (m_LastTime < 0)
        {
            RetCityMap();
            return;
        }

        string str = Localization.Get("Result_LastSecond");
        str = string.Format(str, (uint)m_LastTime);
        m_LastTimeLabel.text = str;
    }

    public void RetCityMap()
    {
        ClosePanel();
        // The tick timer is removed before the instance is exited, so RetCityLastTime cannot call
        // RetCityMap a second time.
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);

        InstanceUtil.ExitInstance();
    }
    void OnRetCitySpecial(GameObject obj)
    {
        // Unregistering first keeps a single RetCityToStrong subscription even if this handler
        // runs twice.
        UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.RunHandler_Enter, RetCityToStrong);
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.RunHandler_Enter, RetCityToStrong);
        this.RetCityMap();
        BackTownShowPanelUtil.PanelType = BackTownShowPanelType.None;
    }

    void RetCityToStrong(object arg)
    {
        // The handler removes itself first, so it acts only on the first RunHandler_Enter after
        // OnRetCitySpecial.
        UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.RunHandler_Enter, RetCityToStrong);

        if (null != IntensifyPanel.Me)
        {
            IntensifyPanel.Me.ShowPanel();
        }

        BackTownShowPanelUtil.PanelType = BackTownShowPanelType.None;
    }

}



/// <summary>
/// 进入副本面板提示
/// </summary>
public class InstanceTargetPanel : PanelBase
{
    public static InstanceTargetPanel Me;

    /// <summary>
    /// Whole seconds left in the arena countdown, set from a millisecond value and lowered once per
    /// timer tick.
    /// </summary>
    int ArenaCountDownTime;

    GameObject m_CountDownObj;
    GameObject m_StartSprObj;
    /// <summary>
    /// Swaps the number image on the CountNum object.
    /// </summary>
    NGUIX_UITextureHolder textureHolder;

    public InstanceTargetPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        this.m_CountDownObj = CoreUtility.findGameObject(gameObject, "CountNum");
        this.m_StartSprObj = CoreUtility.findGameObject(gameObject, "StartSpr");
        textureHolder = this.m_CountDownObj.GetComponent<NGUIX_UITextureHolder>();
    }

    //显示竞技场开始倒计时
    public void ShowArenaBeginCountDown(uint time)
    {
        // Integer division truncates: 3500 ms gives 3 seconds.
        ArenaCountDownTime = (int)(time / 1000);

        // The one-second tick is registered before the panel is shown; OnTimerBeginArenaCountDown
        // removes it when the count reaches zero.
        UtilGlobalTimer._AddTimer(1.0f, OnTimerBeginArenaCountDown, true);

        ShowPanel();
    }
    public override void ShowPanel()
    {
        base.ShowPanel();

        if (null == (UnityEngine.Object)gameObject)
        {
            return;
        }
        m_CountDownObj.SetActive(true);
        m_StartSprObj.SetActive(false);
        // The texture name uses the count minus one: with 4 seconds left this shows "ready_03",
        // with 2 seconds "ready_01".
        textureHolder.ChangeTexture( "ready_0" + (ArenaCountDownTime-1));
        // The scale tween replays so each new number pops in.
        TweenScale scaleScript = CoreUtility.findGameObject(gameObject, "CountNum").GetComponent<TweenScale>();
        scaleScript.PlayForward();
    }

    void OnTimerBeginArenaCountDown()
    {
        // Traced with a start of 4: ticks give 3 ("ready_02"), 2 ("ready_01"), 1 (number hidden,
        // start sprite shown), then 0 closes the panel and removes the timer.
        ArenaCountDownTime--;

        if (ArenaCountDownTime <= 0)
        {
            ClosePanel();

            UtilGlobalTimer._RemoveTimer(OnTimerBeginArenaCountDown);

            return;
        }
        else
        {
            // Without a game object the visual update is skipped, while the counter still
            // decreases.
            if ((null == (UnityEngine.Object)gameObject))
            {
                return;
            }

            // At one second left the number is replaced by the start sprite, which stays for the
            // final second.
            if (ArenaCountDownTime == 1)
            {
                m_CountDownObj.SetActive(false);
                m_StartSprObj.SetActive(true);
            }
            else
            {
                textureHolder.ChangeTexture("ready_0" + (ArenaCountDownTime - 1));
                TweenScale scaleScript = CoreUtility.findGameObject(gameObject, "CountNum").GetComponent<TweenScale>();
                scaleScript.PlayForward();
            }
        }
    }

    /// <summary>
    /// 当竞技场提前结束时,清除提示面板计时器
    /// </summary>
    public void CancelTimerBeginArenaCountDown()
    {
        // Only the timer is removed; the panel itself is not closed here.
        UtilGlobalTimer._RemoveTimer(OnTimerBeginArenaCountDown);
    }
}

/// <summary>
/// 副本结果子界面 物品结算
/// </summary>
public class MulInsSubPanel_ChooseItem : SubPanelBase
{
    /// <summary>
    /// Number of cards; Awake looks up "item1".."item4" and "ItemBg1".."ItemBg4" to fill the lists.
    /// </summary>
    public const int MaxCardNum = 4;

    private const float delay_isWin = 2.0f;
    private const float duration_isWin = 0.5f;
    /// <summary>
    /// Base delay of the opening flip; the back flip and the gather move start 0.5 and 1.0 seconds
    /// after it.
    /// </summary>
    private const float delay_vitory = 3.0f;
    private const float duration_vitory = 0.5f;
    private const float duration_flipCard = 0.5f;
    private const float duration_movCard = 0.5f;
    /// <summary>
    /// Pause at the centre before the cards spread back to their slots.
    /// </summary>
    private const float delay_stay = 0.2f;
    /// <summary>
    /// Seconds after the shuffle ends before a card is picked automatically.
    /// </summary>
    private const float autoSelectCard = 3.0f;

    /// <summary>
    /// Slot positions of the four cards, 208 units apart on the same row; cards gather from these
    /// to the origin and return to them.
    /// </summary>
    private Vector3[] movPos = new Vector3[] {new Vector3( -304, -20, 0 ),  new Vector3( -96, -20, 0 ),
                                              new Vector3( 112, -20, 0 ), new Vector3(320, -20, 0)};
    /// <summary>
    /// Latest lottery reply; FinishBackPai shows its stone_num on every card back.
    /// </summary>
    private TeamInstanceAwardLotteryClientCmd award = new TeamInstanceAwardLotteryClientCmd();
    /// <summary>
    /// Kept from ShowWarAwardPanel so OnSelectAward can look up the count of the item it reveals.
    /// </summary>
    private SyncTeamInstanceAwardClientCmd teamAward;
    /// <summary>
    /// Card backs and card faces, index 0 to 3 matching slot order.
    /// </summary>
    private List<GameObject> m_itemBg = new List<GameObject>();
    private List<GameObject> m_item = new List<GameObject>();
    /// <summary>
    /// Index of the chosen card, written by selectIcon and read by OnSelectAward and FinishBackPai.
    /// </summary>
    int selectNum = 0;

    /// <summary>
    /// True from sending a choice until FinishBackPai; while set, selectIcon ignores clicks.
    /// </summary>
    bool m_HasSendChoose = false;
    private GameObject m_WarItem;

    private GameObject RetCity;
    public override void Awake()
    {
        base.Awake();

        m_WarItem = CoreUtility.findGameObject(gameObject, "WarItem");
        RetCity = CoreUtility.findGameObject(gameObject, "ReturnBotton");

        // Names are 1-based and the lists 0-based, so "item1" lands at index 0.
        for (int i = 1; i <= MaxCardNum; ++i)
        {
            GameObject _item = CoreUtility.findGameObject(m_WarItem, "item" + i.ToString());
            m_item.Add(_item);
            _item = CoreUtility.findGameObject(m_WarItem, "ItemBg" + i.ToString());
            m_itemBg.Add(_item);
        }


    }

    public override void OnEnable()
    {
        base.OnEnable();
        m_HasSendChoose = false;
    }

    /// <summary>
    /// Starts the reveal sequence: faces turn edge-on from 3.0 to 3.5 s, backs turn into view from
    /// 3.5 to 4.0 s, backs move to the centre from 4.0 to 4.5 s, and the first card's move then
    /// calls ReRetOriginPosition.
    /// </summary>
    public void ShowWarAwardPanel(SyncTeamInstanceAwardClientCmd cmd)
    {
        teamAward = cmd;
        gameObject.SetActive(true);
        RetCity.SetActive(false);
        // Only the first min(4, item_num) faces receive an icon; with item_num 2, faces 3 and 4
        // keep their current sprite.
        for (int i = 0; i < Math.Min(MaxCardNum, (int)cmd.item_num); i++)
        {

            IconSource _ItemIcon = RCD.IconSouce(cmd.items[i].item_id);

            UISprite _itemSprite = m_item[i].GetComponent<UISprite>();
            if (m_item[i] != null && _ItemIcon != null)
            {
                _itemSprite.atlas = PanelManager.GetAtlas(_ItemIcon.Imageset);
                _itemSprite.spriteName = _ItemIcon.Image;
            }
            else
            {
                // When no icon source is found, a fixed fallback sprite is used.
                m_item[i].GetComponent<UISprite>().spriteName = "tubiao-baoxiang";
            }
        }
        m_WarItem.SetActive(true);
        // All four cards are animated whatever item_num is.
        for (int i = 1; i < 5; i++)
        {
            TweenRotation rotationScript = null;

            if (m_item[i - 1] != null)
            {
                rotationScript = m_item[i - 1].GetComponent<TweenRotation>();
                // Face colliders are turned off so faces cannot be clicked during the sequence.
                m_item[i - 1].GetComponent<BoxCollider>().enabled = false;
            }
            rotationScript.from = new Vector3(0, 0, 0);
            rotationScript.to = new Vector3(0, 90, 0);
            rotationScript.delay = delay_vitory;
            rotationScript.duration = duration_flipCard;
            rotationScript.enabled = true;
            rotationScript.ResetToBeginning();
            rotationScript.PlayForward();

            TweenPosition posScript = null;
            if (m_itemBg[i - 1] != null)
            {
                posScript = m_itemBg[i - 1].GetComponent<TweenPosition>();
                // The rotation variable is reused for the card back's own tween.
                rotationScript = m_itemBg[i - 1].GetComponent<TweenRotation>();

                GameObject lableObj = CoreUtility.findGameObject(m_itemBg[i - 1], "text");
                // Backs show the localized "Instance_Free" text with the stone sprite hidden;
                // stone counts appear only after a pick.
                lableObj.GetComponent<UILabel>().text = Localization.Get("Instance_Free");

                GameObject stoneObj = CoreUtility.findGameObject(m_itemBg[i - 1], "StoneSpr");
                stoneObj.SetActive(false);
                //停止卡牌点击时间
                m_itemBg[i - 1].GetComponent<BoxCollider>().enabled = false;
            }

            rotationScript.from = new Vector3(0, 90, 0);
            rotationScript.to = new Vector3(0, 0, 0);
            // Starting when the face reaches 90 degrees, the back turns from 90 to 0, so the card
            // appears to flip over.
            rotationScript.delay = delay_vitory + 0.5f;
            rotationScript.duration = duration_flipCard;
            rotationScript.enabled = true;
            rotationScript.ResetToBeginning();
            rotationScript.PlayForward();

            posScript.delay = delay_vitory + 1.0f;
            posScript.duration = duration_movCard;
            posScript.from = movPos[i - 1];
            posScript.to = new Vector3(0, 0, 0);
            posScript.enabled = true;
            posScript.ResetToBeginning();
            posScript.PlayForward();
            // Only card 1 gets the callback; all cards share the same timing, so the next step
            // runs once.
            if (i == 1)
            {
                posScript.AddOnFinished(ReRetOriginPosition);
            }
        }

        m_WarItem.SetActive(true);
        // Second pass fills names, quality frames and counts for the same faces that got icons.
        int num = Math.Min(MaxCardNum, (int)cmd.item_num);
        for (int ii = 0; ii < num; ++ii)
        {
            ItemDataEntry itemEntry = RCD.ItemDataEntry(cmd.items[ii].item_id);
            if (itemEntry != null)
            {
                CoreUtility.findGameObject(m_item[ii], "itemName").GetComponent<UILabel>().text = itemEntry.Name;

                if (null != CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrame"))
                {
                    // Items above quality D get the animated frame, whose sprite name is the
                    // prefix plus "1" and which is disabled when the prefix is empty; lower
                    // qualities use the static low frame instead.
                    if (itemEntry.Quality > (byte)ItemQualityType.ItemQualityType_D)
                    {
                        string namePrefix = ItemUtil.GetQualityFrameNamePrefix(itemEntry.Quality);
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrame").enabled = false == string.IsNullOrEmpty(namePrefix);

                        CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrame").spriteName = namePrefix + "1";
                        var ani = CoreUtility.findGameObjectComponent<UISpriteAnimation>(m_item[ii], "QualityFrame");
                        ani.namePrefix = namePrefix;
                    }
                    else
                    {
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrame").enabled = false;
                    }
                }

                if (CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrameLow"))
                {
                    if (itemEntry.Quality > (byte)ItemQualityType.ItemQualityType_D)
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrameLow").enabled = false;
                    else
                    {
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrameLow").enabled = true;
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[ii], "QualityFrameLow").spriteName = ItemUtil.GetQualityFrameNameLow(itemEntry.Quality);
                    }
                }

                // A count of 1 or less leaves the label blank; 5 shows "5".
                CoreUtility.findGameObject(m_item[ii], "Count").GetComponent<UILabel>().text = (uint)cmd.items[ii].item_num > 1 ? cmd.items[ii].item_num.ToString() : "";
            }
        }
    }

    /// <summary>
    /// 卡牌换位置
    /// </summary>
    public void ReRetOriginPosition()
    {
        // Spreads the backs from the centre back to their slots after a 0.2 second pause, taking
        // 0.5 seconds.
        for (int i = 1; i < 5; i++)
        {
            TweenPosition posScript = null;

            if (m_itemBg[i - 1] != null)
            {
                posScript = m_itemBg[i - 1].GetComponent<TweenPosition>();
            }
            posScript.delay = delay_stay;
            posScript.duration = duration_movCard;
            posScript.to = movPos[i - 1];
            posScript.from = new Vector3(0, 0, 0);
            posScript.enabled = true;
            posScript.ResetToBeginning();
            posScript.PlayForward();
            if (i == 1)
            {
                // Card 1's callback is swapped so this method is not triggered again and
                // FinishShuffle runs when the spread ends.
                posScript.RemoveOnFinished(ReRetOriginPosition);
                posScript.AddOnFinished(FinishShuffle);
            }
        }
    }

    /// <summary>
    /// 完成洗牌,设立卡牌点击时间
    /// 设置自动点击卡牌
    /// </summary>
    public void FinishShuffle()
    {
        // Back colliders are enabled so a card can now be clicked.
        foreach (GameObject obj in m_itemBg)
        {
            obj.GetComponent<BoxCollider>().enabled = true;
        }

        if (m_itemBg[0] != null)
        {
            // The callback is removed so later position tweens on this card do not run
            // FinishShuffle again.
            m_itemBg[0].GetComponent<TweenPosition>().RemoveOnFinished(FinishShuffle);
        }
    
        // If no card is clicked within 3 seconds, AutoSelectAward picks one.
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(autoSelectCard, AutoSelectAward, false);
    }

    private void AutoSelectAward()
    {
        // Random.Range with int bounds excludes the upper one, giving 0 to 3; selectIcon then sets
        // selectNum from the card's own user data.
        selectNum = UnityEngine.Random.Range(0, 4);
        if (selectNum < m_itemBg.Count)
        {
            selectIcon(m_itemBg[selectNum]);
        }
    }

    /// <summary>
    /// 卡牌还原
    /// </summary>
    public void FinishBackPai()
    {
        
        // Runs when the chosen back finishes turning edge-on; the callback is removed so later
        // flips of this card do not call it.
        if (m_itemBg[selectNum] != null)
        {
            m_itemBg[selectNum].GetComponent<TweenRotation>().RemoveOnFinished(FinishBackPai);
            foreach (GameObject obj in m_itemBg)
            {
                GameObject lableObj = CoreUtility.findGameObject(obj, "text");
                lableObj.SetActive(true);
                // Every back now shows the stone count from the lottery reply, with its stone
                // sprite shown and its collider enabled.
                lableObj.GetComponent<UILabel>().text = award.stone_num.ToString();

                obj.GetComponent<BoxCollider>().enabled = true;

                GameObject stoneObj = CoreUtility.findGameObject(obj, "StoneSpr");
                stoneObj.SetActive(true);
            }
        }
        // Clearing the guard lets selectIcon accept another click, and the return button appears.
        m_HasSendChoose = false;
        RetCity.SetActive(true);
    }

    /// <summary>
    /// 卡牌翻牌
    /// </summary>
    /// <param name="cmd"></param>
    public void OnSelectAward(TeamInstanceAwardLotteryClientCmd cmd)
    {
        // Reveals the chosen card: its back turns edge-on at once, and its face, refilled from the
        // reply's item, turns into view 0.5 seconds later.
        if (m_itemBg[selectNum] != null && m_item[selectNum] != null)
        {
            award = cmd;

            TweenRotation rotateBg = m_itemBg[selectNum].GetComponent<TweenRotation>();
            TweenRotation rotateItem = m_item[selectNum].GetComponent<TweenRotation>();
            rotateBg.delay = 0.0f;
            rotateBg.from = new Vector3(0, 0, 0);
            rotateBg.to = new Vector3(0, 90, 0);
            rotateBg.duration = duration_flipCard;
            rotateBg.enabled = true;
            // FinishBackPai runs when this flip completes.
            rotateBg.AddOnFinished(FinishBackPai);
            rotateBg.ResetToBeginning();
            rotateBg.PlayForward();

            #region 物品赋值
            if (m_item[selectNum] != null)
            {
                ItemDataEntry itemEntry = RCD.ItemDataEntry(cmd.item_id);
                IconSource _ItemIcon = RCD.IconSouce(cmd.item_id);

                if (_ItemIcon != null)
                {
                    UISprite _itemSprite = m_item[selectNum].GetComponent<UISprite>();
                    _itemSprite.atlas = PanelManager.GetAtlas(_ItemIcon.Imageset);
                    _itemSprite.spriteName = _ItemIcon.Image;
                    if (itemEntry != null)
                        CoreUtility.findGameObject(m_item[selectNum], "itemName").GetComponent<UILabel>().text = itemEntry.Name;
                }

                if (null != CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrame"))
                {
                    if (itemEntry.Quality > (byte)ItemQualityType.ItemQualityType_D)
                    {
                        string namePrefix = ItemUtil.GetQualityFrameNamePrefix(itemEntry.Quality);
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrame").enabled = false == string.IsNullOrEmpty(namePrefix);

                        CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrame").spriteName = namePrefix + "1";
                        var ani = CoreUtility.findGameObjectComponent<UISpriteAnimation>(m_item[selectNum], "QualityFrame");
                        ani.namePrefix = namePrefix;
                    }
                    else
                    {
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrame").enabled = false;
                    }
                }

                if (CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrameLow"))
                {
                    if (itemEntry.Quality > (byte)ItemQualityType.ItemQualityType_D)
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrameLow").enabled = false;
                    else
                    {
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrameLow").enabled = true;
                        CoreUtility.findGameObjectComponent<UISprite>(m_item[selectNum], "QualityFrameLow").spriteName = ItemUtil.GetQualityFrameNameLow(itemEntry.Quality);
                    }
                }

                uint _itemNum = 0;

                // The count comes from the matching entry in teamAward; with several matches the
                // last wins, and with none it stays 0, leaving the label blank.
                for (int i = 0; i < teamAward.item_num; ++i)
                {
                    if (teamAward.items[i].item_id == cmd.item_id)
                    {
                        _itemNum = teamAward.items[i].item_num;
                    }
                }
                CoreUtility.findGameObject(m_item[selectNum], "Count").GetComponent<UILabel>().text = _itemNum > 1 ? _itemNum.ToString() : "";
            }
            #endregion

            // The face delay equals the back's flip duration, so the face starts as the back
            // reaches 90 degrees.
            rotateItem.delay = 0.5f;
            rotateItem.duration = duration_flipCard;
            rotateItem.enabled = true;
            rotateItem.from = new Vector3(0, 90, 0);
            rotateItem.to = new Vector3(0, 0, 0);
            rotateItem.ResetToBeginning();
            rotateItem.PlayForward();
        }
    }

    public void selectIcon(GameObject obj)
    {
        if (m_HasSendChoose)
        {
            return;
        }
        // Only user data values 11 to 14 are accepted; 13 sends lottery index 3 and sets selectNum
        // to 2.
        int index = obj.GetComponent<NGUIX_UIUserData>().IntValue;

        if (index >= 11 && index <= 14)
        {
            // A manual pick cancels the pending automatic pick.
            UtilGlobalTimer._RemoveTimer(AutoSelectAward);
            foreach (GameObject itemObj in m_itemBg)
            {
                GameObject lableObj = CoreUtility.findGameObject(itemObj, "text");
                lableObj.SetActive(false);

                // All back colliders are disabled and labels hidden until FinishBackPai restores
                // them.
                itemObj.GetComponent<BoxCollider>().enabled = false;
            }

            m_HasSendChoose = true;
            TeamInstanceAwardLotteryClientCmd cmd = new TeamInstanceAwardLotteryClientCmd();
            cmd.index = (uint)index - 10;
            selectNum = index - 11;
            Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.TEAM_INSTANCE_AWARD_LOTTERY_CLIENT_CS, cmd);

        }
    }
}

/// <summary>
/// 副本结果子界面 伤害结果
/// </summary>
public class MulInsSubPanel_DamageResult : SubPanelBase
{
    /// <summary>
    /// Number of damage rows read from cmd.dps (indices 0 to 2), matched to objects
    /// "Limint_0".."Limint_2".
    /// </summary>
    const int MaxInsItemNum = 3;
    /// <summary>
    /// At most six award slots, "ItemGrid_0".."ItemGrid_5".
    /// </summary>
    const int MaxShowItemNum = 6;

    /// <summary>
    /// Award list filled by OnSyncTeamInstanceLostAwardClient, sorted and trimmed by ResetItemData,
    /// and cleared on disable.
    /// </summary>
    List<AwardItem> m_item = new List<AwardItem>();

    /// <summary>
    /// Ids of temporary items created for display; OnDisable removes each from ItemManager.
    /// </summary>
    List<uint> m_TempItem = new List<uint>();
    GameObject m_ItemAwardObj;                      // 副本物品结算
    GameObject m_ReturnBtnObj;
    GameObject m_BottomBgObj;

    GameObject m_LimitsObj;

    GameObject m_SucceedObj;
    GameObject m_FaildObj;

    UILabel m_LastTimeLabel;
    float m_LastTime;

    bool HasFirstAward = false;
    uint m_AwardExp;
    uint m_AwardMoney;

    public override void Awake()
    {
        base.Awake();
        // Inactive children are included, so every grid agent gets a UIItemGrid copied from it.
        UIItemGridAgent[] agents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent agent in agents)
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(agent.gameObject);
            if (grid)
                grid.CopyFromAgent();
        }
        m_SucceedObj = CoreUtility.findGameObject(gameObject, "SucceedPanel");
        m_FaildObj = CoreUtility.findGameObject(gameObject, "FailPanel");
        m_ItemAwardObj = CoreUtility.findGameObject(m_SucceedObj, "ItemAward");
        m_ReturnBtnObj = CoreUtility.findGameObject(m_SucceedObj, "ReturnBotton");
        m_BottomBgObj = CoreUtility.findGameObject(m_SucceedObj, "BottomBg");
        m_LimitsObj = CoreUtility.findGameObject(m_SucceedObj, "Limits");

    }

    void HideAll()
    {
        m_SucceedObj.SetActive(false);
        m_FaildObj.SetActive(false);
        m_ItemAwardObj.SetActive(false); ;
        m_ReturnBtnObj.SetActive(false);
        m_BottomBgObj.SetActive(false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnDisable()
    {
        // Temporary items are removed before the id list is cleared, so none is left in
        // ItemManager.
        for (int i = 0, icnt = m_TempItem.Count; i < icnt; ++i)
        {
            TSingleton<ItemManager>.Me.RemoveTempItem(m_TempItem[i]);
        }
        m_TempItem.Clear();
        m_item.Clear();
        base.OnDisable();
    }

    /// <summary>
    /// Sorts by descending quality: quality 3 comes before quality 1. A missing entry on either
    /// side compares as equal.
    /// </summary>
    int CompareResultItem(AwardItem left, AwardItem right)
    {
        ItemDataEntry lItemEntry = left.Entry;
        ItemDataEntry rItemEntry = right.Entry;
        if (lItemEntry == null || rItemEntry == null)
        {
            return 0;
        }

        return rItemEntry.Quality.CompareTo(lItemEntry.Quality);
    }

    //返回界面倒计时
    void BackTownTimeCountDown()
    {
        // Needs m_LastTimeLabel set first; ShowSingleReturn and OnInstanceResultFaild assign it
        // before calling this.
        string str = Localization.Get("Result_LastSecond");
        str = string.Format(str, (uint)m_LastTime);
        m_LastTimeLabel.text = str;

        TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.2f, RetCityLastTime, false);
    }

    public void RetCityMap()
    {
        // Deactivating the object triggers OnDisable, so temporary items are released before the
        // instance is exited.
        gameObject.SetActive(false);

        UtilGlobalTimer._RemoveTimer(RetCityLastTime);

        InstanceUtil.ExitInstance();
    }

    public void RetCityLastTime()
    {
        // Same 0.2 second countdown as the failure panel: about 50 ticks from 10, exiting once the
        // value goes below zero.
        m_LastTime -= 0.2f;

        if (m_LastTime < 0)
        {
            RetCityMap();
            return;
        }
        else
        {
            string str = Localization.Get("Result_LastSecond");
            str = string.Format(str, (uint)m_LastTime);
            m_LastTimeLabel.text = str;
        }
    }

    //性别区分重置背景
    private void ResetPlayerTexture()
    {
        MainPlayerBaseComponent _MainPlayerBaseComponent = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        // The role defaults to Role_Warrior when no value is stored.
        Role _Role = _MainPlayerBaseComponent.GetValueT<Role>("Role", Role.Role_Warrior);
        NGUIX_UITextureHolder BackTexture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "BackTexture");

        if (null != BackTexture)
        {
            // The back and front textures take opposite names for the same role.
            string texName = (Role.Role_Warrior == _Role) ? "chengzhen-fashi" : "chengzhen-zhanshi";
            BackTexture.ChangeTexture(texName);
        }

        NGUIX_UITextureHolder FrontTexture = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "FrontTexture");

        if (null != FrontTexture)
        {
            string texName = (Role.Role_Warrior == _Role) ? "chengzhen-zhanshi" : "chengzhen-fashi";
            FrontTexture.ChangeTexture(texName);
        }
    }

    /// <summary>
    /// 只有回城按钮
    /// </summary>
    private void ShowSingleReturn()
    {
        m_LastTime = 10;

        m_BottomBgObj.SetActive(true);
        m_ItemAwardObj.SetActive(true);
        m_ReturnBtnObj.SetActive(true);
        // The label is taken from the success panel's return button, so the countdown shows there.
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel >(m_ReturnBtnObj, "lastTime");
        BackTownTimeCountDown();
    }

    /// <summary>
    /// 显示伤害信息
    /// </summary>
    /// <param name="rootObj"></param>
    /// <param name="cmd"></param>
    private void ResetDamageList(GameObject rootObj, SyncTeamInstanceAwardClientCmd cmd)
    {
        // Adds the damage of all three rows into a ulong total.
        ulong dpsTotal = 0;
        for (int i = 0, iMax = MaxInsItemNum; i < iMax; ++i)
        {
            //增加副本伤害统计
            dpsTotal = dpsTotal + cmd.dps[i].all_dps;
        }

        if (dpsTotal == 0)
        {
            // A zero total becomes ulong.MaxValue, so each bar is 0 instead of the NaN that 0/0
            // would give.
            dpsTotal = ulong.MaxValue;
        }

        for (int i = 0, iMax = MaxInsItemNum; i < iMax; ++i)
        {
            GameObject limintObj = CoreUtility.findGameObject(rootObj, "Limint_" + i);
            if (null != limintObj)
            {
                // Rows whose name is empty are hidden.
                if (string.IsNullOrEmpty(cmd.dps[i].name_Str))
                {
                    limintObj.SetActive(false);
                }
                else
                {
                    limintObj.SetActive(true);
                    UIControlUtil.SetLabelText(limintObj, "Name", cmd.dps[i].name_Str);
                    UIControlUtil.SetLabelText(limintObj, "Damage", cmd.dps[i].all_dps.ToString());
                    // Each bar is the row's share of the total: damages 300, 100 and 0 give 0.75,
                    // 0.25 and 0.
                    UIControlUtil.SetProgressBarPercentAndSprite(limintObj, "Exp_progress", (float)cmd.dps[i].all_dps / (float)dpsTotal);
                }
            }
        }
    }

    /// <summary>
    /// 胜利
    /// </summary>
    /// <param name="cmd"></param>
    public void OnInstanceResultSucceed(SyncTeamInstanceAwardClientCmd cmd)
    {
        // ResetItemData reads m_item, so OnSyncTeamInstanceLostAwardClient must already have run
        // for items to appear.
        gameObject.SetActive(true);
        m_SucceedObj.SetActive(true);
        m_FaildObj.SetActive(false);
        m_LastTime = 10;

        GameObject _LimitsObj = CoreUtility.findGameObject(m_SucceedObj, "Limits");
        ResetDamageList(_LimitsObj, cmd);
        ResetPlayerTexture();
        ShowSingleReturn();
        ResetItemData();
    }

    /// <summary>
    /// 摆设物品
    /// </summary>
    void ResetItemData()
    {
        //物品品阶排序
        m_item.Sort(CompareResultItem);
        //最多只显示6个物品
        if (m_item.Count > MaxShowItemNum)
        {
            // With 8 items, 2 are removed starting at index 6, keeping the six of highest quality.
            m_item.RemoveRange(MaxShowItemNum, m_item.Count - MaxShowItemNum);
        }

        for (int i = 0, icnt = m_item.Count; i < icnt; ++i)
        {
            // An id of 0 is treated as no item and the row is skipped.
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId(m_item[i].item_id);
            if (0 != itemId)
            {
                m_TempItem.Add(itemId);

                // The temporary item's count is set to the awarded amount so the grid shows it.
                ClientItemData myItem = TSingleton<ItemManager>.Me.GetTempItem(itemId);
                //临时物品设置获得的数量
                myItem.ServerData.item_base.num = m_item[i].item_num;

                GameObject _ItemBg = CoreUtility.findGameObject(m_ItemAwardObj, "ItemGrid_" + i);
                _ItemBg.SetActive(true);

                UIItemGrid _ItemBgScript = _ItemBg.GetComponent<UIItemGrid>();

                GameObject moneyCountObj = CoreUtility.findGameObject(_ItemBgScript.gameObject, "MoneyCount");
                // Money and exp items show the MoneyCount label instead of the regular Count
                // label.
                bool isMoneyOrExp = ItemUtil.IsMoneyOrExp(myItem.ItemBaseID);

                if (null != moneyCountObj)
                {
                    moneyCountObj.SetActive(isMoneyOrExp);
                    if (isMoneyOrExp)
                    {
                        UILabel moneyCountLabel = moneyCountObj.GetComponent<UILabel>();
                        if (null != moneyCountLabel)
                        {
                            // Above ItemUtil.ExpMoneyDiffNum the amount is shown in whole units of
                            // 10000 with a localized suffix: 250000 becomes "25" plus the suffix.
                            if(m_item[i].item_num>ItemUtil.ExpMoneyDiffNum)
                            {
                                moneyCountLabel.text = (m_item[i].item_num / 10000).ToString() + Localization.Get("Welfare_Wan");
                            }
                            else
                            {
                                moneyCountLabel.text = (m_item[i].item_num).ToString();
                            }
                        }
                    }
                }

                GameObject countGameObj = CoreUtility.findGameObject(_ItemBgScript.gameObject, "Count");
                if (null != countGameObj)
                {
                    countGameObj.SetActive(!isMoneyOrExp);
                }

                _ItemBgScript.SetGridItem(myItem);
            }
        }

        //把没用的关掉
        for (int i = m_item.Count; i < MaxShowItemNum; ++i)
        {
            // Slots past the item count are hidden so leftovers from an earlier result do not
            // show.
            GameObject _ItemBg = CoreUtility.findGameObject(m_ItemAwardObj, "ItemGrid_" + i);
            if (null != _ItemBg)
            {
                _ItemBg.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 失败
    /// </summary>
    /// <param name="cmd"></param>
    public void OnInstanceResultFaild(SyncTeamInstanceAwardClientCmd cmd)
    {
        // The failure view uses its own "lastTime" label and damage list, with no item awards.
        gameObject.SetActive(true);

        m_SucceedObj.SetActive(false);
        m_FaildObj.SetActive(true);

        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel >(m_FaildObj, "lastTime");
        m_LastTime = 10;
        BackTownTimeCountDown();

        GameObject _LimitsObj = CoreUtility.findGameObject(m_FaildObj, "Limits");
        ResetDamageList(_LimitsObj, cmd);
    }

    /// <summary>
    /// 副本掉落物品
    /// </summary>
    /// <param name="cmd"></param>
    public void OnSyncTeamInstanceLostAwardClient(SyncTeamInstanceLostAwardClientCmd cmd)
    {
        // Duplicate ids are merged only when the item's MaxNumber is above 1; other duplicates
        // become separate entries.
        m_item.Clear();
        if (cmd.lost_item != null)
        {
            for (int iIndex = 0; iIndex < cmd.lost_item.Length; ++iIndex)
            {
                AwardItem award = m_item.Find(a => a.item_id == cmd.lost_item[iIndex].item_id);
                if (award != null && award.Entry.MaxNumber > 1)
                    award.item_num += cmd.lost_item[iIndex].item_num;
                else
                {
                    AwardItem awardItem = new AwardItem();
                    awardItem.item_id = cmd.lost_item[iIndex].item_id;
                    awardItem.item_num = cmd.lost_item[iIndex].item_num;
                    m_item.Add(awardItem);
                }
            }
        }

        m_AwardExp = cmd.exp;
        m_AwardMoney = cmd.money;

        // Exp and money are added as items with fixed ids, each inserted at the front, so money
        // ends up ahead of exp; ResetItemData's quality sort can later reorder them.
        if (m_AwardExp > 0)
        {
            AwardItem _ExpItem = new AwardItem();
            _ExpItem.item_id = 1005;
            _ExpItem.item_num = m_AwardExp;
            m_item.Insert(0, _ExpItem);
        }
        if (m_AwardMoney > 0)
        {
            AwardItem _MoneyItem = new AwardItem();
            _MoneyItem.item_id = 1006;
            _MoneyItem.item_num = m_AwardMoney;
            m_item.Insert(0, _MoneyItem);
        }
    }
}                         // 副本伤害结果界面
