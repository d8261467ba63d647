/*
 * Shows the dragon tower settlement screen. OnInstanceResult routes each result command: an exit
 * leaves the instance at once, and a run with zero time and zero score level shows the fail panel
 * after a delay. Any other result waits for InstancePanel's effect, after which OnTowerResult
 * builds the award list, fills the item grids and starts the star animation. Star tweens chain
 * through OnSingleStarAniEnd, while a separate timer reveals the return buttons and starts a
 * ten-second countdown that exits the instance. A command that arrives before the panel object
 * exists is kept and replayed by WantShowPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 龙塔结算画面
/// </summary>


public class TowerResultPanel : PanelBase
{
    #region 属性
    /// <summary>
    /// Sorted loot is cut to this many entries before the first-pass, money and exp entries are
    /// added, so the whole list fits MaxShowItemNum (3 + 1 + 2 = 6).
    /// </summary>
    private const int MaxInsItemNum = 3;  //副本内最多奖励3种物品
    private const int MaxShowItemNum = 6; //结算面板显示的item数量
  
    /// <summary>
    /// Holds the ids ItemManager returns for the temporary items created to fill the grids.
    /// </summary>
    private List<uint> m_TempItem = new List<uint>();               //临时道具
    #endregion
  

    #region UI成员
    /// <summary>
    /// The static Me refers to the most recently constructed instance.
    /// </summary>
    public static TowerResultPanel Me;
    public TowerResultPanel()
    {
        Me = this;
    }
    GameObject m_SingleResultObj; //显示单人战斗结算画面
    GameObject m_ItemAwardObj;
    GameObject m_FirstFlagObj;
    GameObject m_ReturnBtnObj;
    GameObject m_BottomBgObj;
    GameObject m_LimitsObj;
    GameObject m_NexFloorObj; //下一层按钮
    UIPlayTween m_ShakeTween;

    UILabel m_LastTimeLabel;
    float m_LastTime;

    GameObject m_SucceedObj;
    GameObject m_FaildObj;
    #endregion

    #region 继承方法
    /// <summary>
    /// The ItemAward, return, bottom, limits and next-floor lookups search under SucceedPanel, so
    /// that object must be found before them.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;

        base.OnPanelAttach();
        // Passing true includes inactive children, so every grid agent, hidden or not, gets a
        // UIItemGrid copied from it.
        UIItemGridAgent[] itemAgent = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (var item in itemAgent)
        {
            UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(item.gameObject);
            if (grid)
                grid.CopyFromAgent();
        }

        m_SucceedObj = CoreUtility.findGameObject(gameObject, "SucceedPanel");
        m_FaildObj = CoreUtility.findGameObject(gameObject, "FailPanel");


        m_SingleResultObj = CoreUtility.findGameObject(gameObject, "SingleResult");
        m_FirstFlagObj = CoreUtility.findGameObject(gameObject, "SpriteFirstPassFlag");
        m_ItemAwardObj = CoreUtility.findGameObject(m_SucceedObj, "ItemAward");
        m_ReturnBtnObj = CoreUtility.findGameObject(m_SucceedObj, "ReturnBotton");
        m_BottomBgObj = CoreUtility.findGameObject(m_SucceedObj, "BottomBg");
        m_LimitsObj = CoreUtility.findGameObject(m_SucceedObj, "Limits");
        m_NexFloorObj = CoreUtility.findGameObject(m_SucceedObj, "NexFloorButton");
        m_ShakeTween = CoreUtility.findGameObjectComponent<UIPlayTween>(gameObject, "ShakeTweenRoot");
        GameObject starsObj = CoreUtility.findGameObject(m_SingleResultObj, "Stars");
        if (null != starsObj)
        {
            // When each star's TweenScale finishes it calls OnSingleStarAniEnd, and that callback
            // is what chains one star to the next.
            TweenScale[] tweenInfos = starsObj.GetComponentsInChildren<TweenScale>(true);
            for (int i = 0, imax = tweenInfos.Length; i < imax; ++i )
                tweenInfos[i].onFinished.Add(new EventDelegate(OnSingleStarAniEnd));
        }

    }
   
    /// <summary>
    /// Holds a command that arrived while the panel object did not exist yet.
    /// </summary>
    DragonTowerInstanceScoreClientCmd m_tempCmd = null;
    protected override void WantShowPanel()
    {
        // Replays the held command when the panel is about to show, then drops it so it runs only
        // once.
        if (m_tempCmd != null)
        {
            OnInstanceResult(m_tempCmd);
            m_tempCmd = null;
        }
    }
    /// <summary>
    /// Hides every section so each ShowPanel starts blank; the fail or success path then re-enables
    /// what it needs.
    /// </summary>
    private void HideAll()
    {
        m_SucceedObj.SetActive(false);
        m_FaildObj.SetActive(false);
        m_SingleResultObj.SetActive(false);
        m_ItemAwardObj.SetActive(false);
        m_ReturnBtnObj.SetActive(false);
        m_BottomBgObj.SetActive(false);
        m_NexFloorObj.SetActive(false);
        m_FirstFlagObj.SetActive(false);
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if (null == (UnityEngine.Object)gameObject)
            return;

        HideAll();
    }

    public override void OnDisable()
    {
        // Stops the countdown so it cannot exit the instance while the panel is disabled.
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        m_item.Clear();
        base.OnDisable();
    }
    #endregion

    private bool HasFirstAward;
    /// <summary>
    /// Orders by Quality descending; if either entry is missing, the two compare equal.
    /// </summary>
    private int CompareResultItem(AwardItem left, AwardItem right)
    {
        ItemDataEntry leftEntry = left.Entry;
        ItemDataEntry rightEntry = right.Entry;

        if (leftEntry == null || rightEntry == null)
            return 0;

        // Swapping the operands reverses the usual order: a left quality of 2 and a right quality
        // of 5 give a positive result, so 5 sorts first.
        return rightEntry.Quality.CompareTo(leftEntry.Quality);
    }
    private void AwardFromResultInfo(DragonTowerInstanceScoreClientCmd info)
    {
        uint instanceId = 0;
        HasFirstAward = false;
        MainPlayerBaseComponent comp = (MainPlayerBaseComponent)EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != comp)
        {
            instanceId = comp.GetValueT<uint>("InstanceId", 0u);
            if (instanceId != 0)
            {
                InstanceEntry entry = RCD.InstanceEntry((ushort)instanceId);
                if (entry != null)
                {
                    if (info.items != null)
                    {
                        m_item.Clear();
                        AwardItem award = null;

                        for (int i = 0; i < info.items.Length; i++ )
                        {
                            // A repeated id merges only into a stackable entry (MaxNumber above
                            // 1). Two drops of a stackable id become one entry with the summed
                            // count, while two drops with MaxNumber 1 stay separate.
                            award = m_item.Find(existing => existing.item_id == info.items[i].item_id);
                            if (award != null && award.Entry.MaxNumber > 1)
                            {
                                award.item_num += info.items[i].item_num;
                            }
                            else
                            {
                                AwardItem item = new AwardItem();
                                item.item_id = info.items[i].item_id;
                                item.item_num = info.items[i].item_num;
                                m_item.Add(item);
                            }
                        }

                        // Highest quality comes first, so cutting to MaxInsItemNum keeps the three
                        // best entries.
                        m_item.Sort(new Comparison<AwardItem>(CompareResultItem));
                        if (m_item.Count > MaxInsItemNum)
                        {
                            m_item.RemoveRange(MaxInsItemNum, m_item.Count - MaxInsItemNum);
                        }

                        //副本的首次通关奖励
                        if (info.item_id != 0)
                        {
                            HasFirstAward = true;
                            AwardItem firstAward = new AwardItem();
                            firstAward.item_id = info.item_id;
                            firstAward.item_num = info.num;
                            // The first-pass award is put in front after the cut, so it is never
                            // truncated; HasFirstAward later shows the first-pass flag.
                            m_item.Insert(0, firstAward);
                        }
                    }
               
                    // Money and exp come from the instance entry, not the command; they use
                    // attribute enum values as item ids and are appended last.
                    if (entry.AwardMoney > 0)
                    {
                        AwardItem award = new AwardItem();
                        award.item_id = (uint)EPlayerAttributes.money;
                        award.item_num = entry.AwardMoney;
                        m_item.Add(award);
                    }

                    if (entry.AwardExp > 0)
                    {
                        AwardItem award = new AwardItem();
                        award.item_id = (uint)EPlayerAttributes.exp;
                        award.item_num = entry.AwardExp;
                        m_item.Add(award);
                    }
                }
            }
        } 
    }

    private void BackTownTimeCountDown()
    {
        // Shows whole seconds only, because the cast truncates (9.8 shows as 9). Any earlier
        // RetCityLastTime registration is removed before adding the 0.2 s one, so only one
        // countdown runs.
        String newTitle = Localization.Get("Result_LastSecond");
        newTitle = String.Format(newTitle, (uint)m_LastTime);
        m_LastTimeLabel.text = newTitle;
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        UtilGlobalTimer._AddTimer(0.2f, RetCityLastTime, false);
    }
    private void RetCityMap()
    {
        // Closes the panel and stops the countdown before leaving the instance.
        this.ClosePanel();
        UtilGlobalTimer._RemoveTimer(RetCityLastTime);
        InstanceUtil.ExitInstance();
    }

    private void OnNextTower()
    {
        if (MagicDragonTowerPanel.Me != null)
        {
            // Stops the countdown first, so entering the next floor is not followed by a countdown
            // exit.
            UtilGlobalTimer._RemoveTimer(RetCityLastTime);
            MagicDragonTowerPanel.Me.EnterTowerBtn();
        }
    }

    private void RetCityLastTime()
    {
        // The 0.2 decrement matches the timer interval. Starting from 10, the value drops below
        // zero after about fifty-one ticks, roughly ten seconds, and RetCityMap then exits.
        m_LastTime -= 0.2f;
        if (m_LastTime < 0)
        {
            RetCityMap();                       
        }
        else 
        {
            // Skips the label update once the panel object is gone.
            if (null == (UnityEngine.Object)gameObject)
                return;

            string newTitle = Localization.Get("Result_LastSecond");
            newTitle = String.Format(newTitle, (uint)m_LastTime);
            m_LastTimeLabel.text = newTitle;
        }
    }
    private List<AwardItem> m_item = new List<AwardItem>();

    public void OnInstanceResult(DragonTowerInstanceScoreClientCmd info)
    {
        // Results are ignored while the current map is a rest field.
        if (MapFieldType.Rest == RunHandler.CurrentMapFieldType)
            return;

        // Starts loading the panel. If it is still missing after ShowPanel below, the command is
        // parked in m_tempCmd for WantShowPanel.
        if (null == gameObject)
            RequestLoadPanelResource(); //面板没有准备好

        // Zero time with zero score level marks a run that did not finish; the result code then
        // separates an exit from a failure.
        if (info.use_times == 0 && info.score_level == 0)
        {
            //退出结算画面退出副本 
            if (info.result == (uint)ESettleType.Exit)
            {
                RetCityMap();
                return;
            }
            else 
            {
                ShowPanel();
                if (null == gameObject)
                {
                    m_tempCmd = info;
                    return;
                }
                m_SucceedObj.SetActive(false);
                m_LastTime = 10.0f;
                // The fail countdown label lives under FailPanel and the success one under the
                // return button, so each path fetches its own label.
                m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_FaildObj, "lastTime");

                // The key is built from the result code, so result 4 looks up
                // "Result_FailReason4"; codes with no key show a blank reason.
                if (Localization.Exists("Result_FailReason" + info.result.ToString()))
                    UIControlUtil.SetLabelText(m_FaildObj, "FailReason", Localization.Get("Result_FailReason" + info.result.ToString()));
                else
                    UIControlUtil.SetLabelText(m_FaildObj, "FailReason", "");

                // The fail panel and its countdown appear two seconds after the result arrives.
                TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(2f, () => 
                {
                    m_FaildObj.SetActive(true);
                    BackTownTimeCountDown();
                }, false);
          
                return;
            }
        }
        // OnTowerResult runs only from InstancePanel's effect callback, so without an
        // InstancePanel no awards are built here.
        if (InstancePanel.Me != null)
        {
            InstancePanel.Me.PlayerInstanceResultEffect(() =>
            {
                OnTowerResult(info);
            });
        }
        if (null == gameObject)
        {
            m_tempCmd = info;
            return;
        }
        m_SucceedObj.SetActive(true);
        m_FaildObj.SetActive(false);
    }

    private void ResetPlayerTexture()
    {
        MainPlayerBaseComponent comp = (MainPlayerBaseComponent)EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        Role myRole = comp.GetValueT<Role>("Role", Role.Role_Warrior);
        NGUIX_UITextureHolder textureholder = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "BackTexture"); 
        if (null != textureholder)
        {
            string icon = (Role.Role_Warrior == myRole? "chengzhen-fashi" : "chengzhen-zhanshi");
            textureholder.ChangeTexture(icon);
        }
        textureholder = CoreUtility.findGameObjectComponent<NGUIX_UITextureHolder>(gameObject, "FrontTexture");
        if (null != textureholder)
        {
            string texture = (Role.Role_Warrior == myRole ? "chengzhen-zhanshi" : "chengzhen-fashi");
            textureholder.ChangeTexture(texture);
        }
    }

    #region 龙塔奖励
    /// <summary>
    /// 显示副本结果   
    /// </summary>
    private void OnTowerResult(DragonTowerInstanceScoreClientCmd info)
    {
        ShowPanel();

        if (null == gameObject)
            return;
        m_SucceedObj.SetActive(true);
        m_SingleResultObj.SetActive(true);
        ResetPlayerTexture();

        AwardFromResultInfo(info);

        m_FirstFlagObj.SetActive(false);
        m_ItemAwardObj.SetActive(true);
        int index = 0;
        int end = m_item.Count;
        for (; index < end; index++)
        {
            // Each award becomes a temporary item so the grid can render it. If the returned id is
            // zero, the slot is skipped but index still advances, leaving that grid as it was.
            uint itemId = TSingleton<ItemManager>.Me.AddTempItemByBaseId( m_item[index].item_id);
            if (itemId != 0)
            {
                m_TempItem.Add(itemId);
                ClientItemData item = TSingleton<ItemManager>.Me.GetTempItem(itemId);
                item.ServerData.item_base.num = m_item[index].item_num;

                // Grids are matched by position: ItemGrid_0 holds the first award, and so on.
                GameObject gridObj = CoreUtility.findGameObject(m_ItemAwardObj, "ItemGrid_" + index);               
                gridObj.SetActive(true);


                UIItemGrid grid = gridObj.GetComponent<UIItemGrid>();
                GameObject cash = CoreUtility.findGameObject(grid.gameObject, "MoneyCount");

                
                bool isMoneyOrExp = ItemUtil.IsMoneyOrExp(item.ItemBaseID);
                if (null != cash)
                {
                    cash.SetActive(isMoneyOrExp);
                    if (isMoneyOrExp)
                    {
                        UILabel cashLabel = cash.GetComponent<UILabel>();
                        if (null != cashLabel)
                        {
                            // Above ExpMoneyDiffNum, amounts are shown in ten-thousands, so 250000
                            // shows as 25 followed by the localized unit; smaller amounts are
                            // shown as is.
                            if (m_item[index].item_num > ItemUtil.ExpMoneyDiffNum)
                                cashLabel.text = (m_item[index].item_num / 10000).ToString() + Localization.Get("Welfare_Wan");
                            else
                                cashLabel.text = m_item[index].item_num.ToString();
                        }
                    }
                }
                GameObject count = CoreUtility.findGameObject(grid.gameObject, "Count");               
                if (null != count)
                {
                    // Money and exp show the MoneyCount label instead of the usual Count label.
                    count.SetActive(!isMoneyOrExp);
                }
                    
                grid.SetGridItem(item);

                UIControlUtil.SetLabelText(grid.gameObject, "Name", ColorStringUtil.GetColorByPropQualityType((ItemQualityType)item.ClientData.Quality) + item.ClientData.ShortName);
            }
        }
        // The award block stays hidden until ShowSingleReturn, and slots after the last award, up
        // to MaxShowItemNum, are hidden.
        m_ItemAwardObj.SetActive(false);
        for (; index < MaxShowItemNum; index++)
        {
            GameObject gridObj = CoreUtility.findGameObject(m_ItemAwardObj, "ItemGrid_" + index);
            if(null != gridObj)
                gridObj.SetActive(false);
        }        

        // Stars earned are ESScoreLevel_3 minus score_level, capped at 3 to match the Star_0 to
        // Star_2 objects.
        m_MaxStarNum = (uint)ESScoreLevel.ESScoreLevel_3 - info.score_level;
        if (m_MaxStarNum > 3)
            m_MaxStarNum = 3;
        StartSingleStarAni();
        ResetSingleComplete(info);
    }

    private void ResetSingleComplete(DragonTowerInstanceScoreClientCmd info)
    {
        String newTitle = Localization.Get("Result_Score1");
        newTitle = String.Format(newTitle, info.score);
        UIControlUtil.SetLabelText(m_LimitsObj, "Score", newTitle);

        // For example, a use_times of 135 gives 2 minutes and 15 seconds.
        uint min = info.use_times / 60;
        uint sec = info.use_times - min * 60;        
        newTitle = Localization.Get("Result_Time1");
        newTitle = String.Format(newTitle, min, sec);
        UIControlUtil.SetLabelText(m_LimitsObj, "Time", newTitle);

        UIControlUtil.SetLabelText(m_LimitsObj, "Life", info.hp_percent.ToString() + "%");
    }
    
    private uint m_MaxStarNum;
    private uint m_CurStar;
    void StartSingleStarAni()
    {
        // Hides all three stars, then starts star 0 directly, whatever the star count;
        // OnSingleStarAniEnd starts the later stars.
        for (int i = 0; i < 3; ++i)
        {
            GameObject starBg = CoreUtility.findGameObject(m_SingleResultObj, "Star_" + i);
            if(null != starBg)
                starBg.SetActive(false);
        }
        m_CurStar = 0;
        StartSingleStarAni(m_CurStar);

        // ShowSingleReturn fires after 0.5 s plus 0.2 s per star, for example 1.1 s for three
        // stars.
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(0.5f + m_MaxStarNum * 0.2f, ShowSingleReturn, false);
    }

    void OnSingleStarAniEnd()
    {
        if (null != m_ShakeTween)
        {
            m_ShakeTween.Play(true);//相机抖动
        }
        // Each finished tween plays the camera shake and, while m_CurStar stays below
        // m_MaxStarNum, starts the next star 0.3 s later.
        if(++m_CurStar < m_MaxStarNum)
            UtilGlobalTimer._AddOnceTimer(0.3f, ()=> { StartSingleStarAni(m_CurStar); }, false);

    }

    void StartSingleStarAni(uint index)
    {        
        GameObject starBg = CoreUtility.findGameObject(m_SingleResultObj, "Star_" + index);
        if(null != starBg)
        {
            starBg.SetActive(true);
            TweenScale tweenScale = starBg.GetComponent<TweenScale>();
            if(null != tweenScale)
            {
                // Resetting first makes the scale tween replay from its start on every run.
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }

        }
        // The star sound plays 0.15 s into the tween; a missing sound entry passes an empty name.
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(0.15f, () =>
        {
            SoundClipEntry soundEntry = RCD.SoundClipEntry((int)Soundclip.UIInsResultStar1);
            string soundName = soundEntry != null ? soundEntry.Name : "";
            SoundUtil.PlaySound(soundName);
        }, false);

    }

    void ShowSingleReturn()
    {
        // Restarts the ten-second countdown for the success screen, and the next-floor button
        // shows only while IsClearAllFloor is false.
        m_LastTime = 10.0f;
        m_BottomBgObj.SetActive(true);
        m_ItemAwardObj.SetActive(true);
        m_ReturnBtnObj.SetActive(true);
        m_FirstFlagObj.SetActive(HasFirstAward);
        m_NexFloorObj.SetActive(!MagicDragonTowerPanel.Me.IsClearAllFloor);
        m_LastTimeLabel = CoreUtility.findGameObjectComponent<UILabel>(m_ReturnBtnObj, "lastTime");
        BackTownTimeCountDown();
    }
  #endregion
}
