/*
 * Battle HUD for the Ancient scene type, with a leave countdown, a daily honor counter with
 * floating digit popups, and a death overlay with a revive countdown. The constructor subscribes
 * to instance-status sync, which shows the panel when an Ancient instance is reported, and to
 * RunHandler_Enter, which rearms m_FirstTime. OnEnable starts the countdown timers and subscribes
 * to death and relive events. OnDisable removes those timers and subscriptions, re-enables the
 * back-to-town button and destroys leftover popups. Honor changes arrive through the DaityHonor
 * property connection, and each change after the first is drawn as a table of digit sprites that
 * destroys itself when its tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class AncientBattlePanel : PanelBase
{
	public static AncientBattlePanel Me = null;

	/// <summary>
	/// Parent for spawned popups; m_HornorTableObj and m_HornorSprObj are templates cloned under
	/// it.
	/// </summary>
	GameObject	m_HornorParentObj;
	GameObject	m_HornorTableObj;	
	GameObject	m_HornorSprObj;
    GameObject  m_DeadPanelObj;
    UILabel     CountDownText;
    /// <summary>
    /// Value of realtimeSinceStartup at OnEnable; the ticker measures elapsed time from it,
    /// unaffected by time scale.
    /// </summary>
    float       StartCountDownTime;
    /// <summary>
    /// Total leave time in seconds; it keeps its earlier value (0 at first) when the config row is
    /// missing or AncientLeaveTime is 0.
    /// </summary>
    float       CountDownTime;
    /// <summary>
    /// Seconds left before the death overlay closes on its own.
    /// </summary>
    float       m_ReliveLastTime;

    /// <summary>
    /// Set again by RunHandler_Enter, so the next visible DaityHonor change is ignored entirely,
    /// with no text refresh and no popup.
    /// </summary>
    private bool m_FirstTime=true;
	
    public AncientBattlePanel()
        : base()
    {
		Me = this;

		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnSyncInstanceStatus, OnSyncInstanceStatus);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

		m_HornorParentObj	= CoreUtility.findGameObject(gameObject, "HornorParent");
		m_HornorTableObj	= CoreUtility.findGameObject(gameObject, "HornorTable");
		m_HornorSprObj		= CoreUtility.findGameObject(gameObject, "HornorGrid");
        CountDownText = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "CountDown");
        m_DeadPanelObj = CoreUtility.findGameObject(gameObject, "DeadPanel");
        ConnectProperties();
    }

    public override void OnEnable()
    {
        base.OnEnable();


        StartCountDownTime = Time.realtimeSinceStartup;
        var some = RCD.Some();
        if (some != null)
        {
            if (some.AncientLeaveTime != 0)
            {
                CountDownTime = some.AncientLeaveTime;
            }
        }

        // When the countdown ends, the label is hidden and back-to-town is enabled. OnDisable
        // removes both the 0.2 s ticker and this timer.
        UtilGlobalTimer._RemoveTimer(OnCountDownEnd);
        UtilGlobalTimer._AddOnceTimer(CountDownTime, OnCountDownEnd, false);

        CountDownText.gameObject.SetActive(true);
        UtilGlobalTimer._AddTimer(0.2f, OnTimerInstanceCountDown, true);


        // Registered on each enable and unregistered in OnDisable, so death handling runs only
        // while the panel is active.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnMainPlayerDeath, OnMainPlayerDeath);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnRelivePlayerDeathReliveClientCmd, OnRelivePlayerDeathReliveClientCmd);

    }
	
    private void OnCountDownEnd()
    {
        CountDownText.gameObject.SetActive(false);

        if (FightingPanel.Me != null)
        {
            FightingPanel.Me.EnableBackTownButton(true);
        }
    }

	private void ConnectProperties()
    {
        MainPlayerBaseComponent pMC = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != pMC)
        {
			pMC.ConnectProperty("DaityHonor", ResetPlayerHonor);
        }
    }

    public override void ShowPanel()
    {
        base.ShowPanel();
        if (null != gameObject)
        {
            // The death overlay is hidden on every show.
            ConnectProperties();
            _ResetHornorText();
            m_DeadPanelObj.SetActive(false);
        }
    }

    public override void OnDisable()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnMainPlayerDeath, OnMainPlayerDeath);
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnRelivePlayerDeathReliveClientCmd, OnRelivePlayerDeathReliveClientCmd);

        // Restores the back-to-town button whether or not the countdown finished.
        if (FightingPanel.Me != null)
        {
            FightingPanel.Me.EnableBackTownButton(true);
        }

        UtilGlobalTimer._RemoveTimer(OnTimerInstanceCountDown);
        UtilGlobalTimer._RemoveTimer(OnCountDownEnd);

		// Destroys any honor popups that are still mid-tween.
		CoreUtility.DestroyAllChildrenImmediate(m_HornorParentObj);
        base.OnDisable();
    }
	
	private void ResetPlayerHonor(string PropertyID, object oldValue, object newValue)
	{
		// Changes that arrive while the panel is hidden are dropped, not queued for later.
		if (!visible)
		{
			return;
		}

        if (m_FirstTime)
        {
            m_FirstTime = false;
            return;
        }
		
		_ResetHornorText();
		
		// Example: honor going from 120 to 135 gives 15, shown as the digit sprites 1 and 5.
		uint num = (uint)newValue - (uint)oldValue;
		GameObject hornorNumObj = NumToComboAnimation(num);
		if (null != hornorNumObj)
		{
			UIPlayTween tweenComp = hornorNumObj.GetComponent<UIPlayTween>();
			if (null != tweenComp)
			{
				// The popup deletes itself once its tween finishes, so popups do not pile up under
				// m_HornorParentObj.
				tweenComp.onFinished.Add(new EventDelegate(() =>
				GameObject.DestroyImmediate(hornorNumObj)));
				tweenComp.Play(true);
			}
		}
	}

	private void _ResetHornorText()
	{
		MainPlayerBaseComponent pMC = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null != pMC)
		{
			// Shown as current/max, e.g. 40/100; missing values read as 0.
			uint daityHonor = pMC.GetValueT<uint>("DaityHonor", 0);
			uint maxHonor = pMC.GetValueT<uint>("MaxDaityHonor", 0);
			UIControlUtil.SetLabelText(gameObject, "DailyHonor", daityHonor + "/" + maxHonor);
		}
	}

	/// <summary>
	/// Digits are collected most significant first by inserting each remainder at the front: 305
	/// yields 5, then 0 before it, then 3, giving [3, 0, 5]. Zero produces a single 0 digit so the
	/// popup is never empty.
	/// </summary>
	private GameObject NumToComboAnimation ( uint num )
	{
		List<uint> numList = new List<uint>();
		if ( 0 == num )
			numList.Add ( 0 );
		else while ( num > 0 )
		{
			uint index = num % 10;
			num /= 10;
			numList.Insert ( 0, index );
		}

		// The cloned table gets the two header sprites followed by one sprite per digit, and
		// Reposition lays them out in that order.
		GameObject newObj = NGUITools.AddChild(m_HornorParentObj, m_HornorTableObj);
		if ( null != newObj )
		{
			newObj.SetActive(true);
			
			UITable numTable = newObj.GetComponent<UITable>();
			if ( null != numTable )
			{
				HornorHeadSprite(newObj);
				
				for ( int i = 0, imax = numList.Count; i < imax; ++i )
				{
					HornorNumSprite(numList[i], newObj);
				}
				
				numTable.Reposition();
			}
		}
		
		return newObj;
	}
	
    private void OnTimerInstanceCountDown()
    {
		if (null == CountDownText)
		{
			return;
		}

        // Example: CountDownTime 300 with 75.4 s elapsed leaves 224.6; the cast runs before the
        // division, giving 224, so the label reads 03:44.
        float delta = Time.realtimeSinceStartup - StartCountDownTime;
        float leftTime = CountDownTime - delta;

        int min = (int)leftTime / 60;
        int sec = (int)leftTime % 60;
        // After expiry leftTime is negative and integer division and remainder keep the sign: -5.3
        // becomes -5, giving min 0 and sec -5, which is clamped so the label shows 00:00.
        if (min < 0)
        {
            min = 0;
        }

        if (sec < 0)
        {
            sec = 0;
        }
        string showstr = string.Format("{0:00}:{1:00}", min, sec);
        CountDownText.text = showstr;
    }

	private void HornorHeadSprite(GameObject parent)
	{
        // Two fixed header sprites are cloned from the same m_HornorSprObj template, differing
        // only in sprite name.
        GameObject headsprObj = NGUITools.AddChild(parent, m_HornorSprObj);
        if (null != headsprObj)
        {
			headsprObj.SetActive(true);
            UISprite spr = headsprObj.GetComponent<UISprite>();
            if (null != spr)
            {
                spr.spriteName = "text_rongyu_01";
                spr.MakePixelPerfect();
            }
        }

        headsprObj = NGUITools.AddChild(parent, m_HornorSprObj);
        if (null != headsprObj)
        {
			headsprObj.SetActive(true);
            UISprite spr = headsprObj.GetComponent<UISprite>();
            if (null != spr)
            {
                spr.spriteName = "number_honor_add";
                spr.MakePixelPerfect();
            }
        }
	}

	private void HornorNumSprite(uint num, GameObject parent)
	{
		GameObject spriteObj = NGUITools.AddChild(parent, m_HornorSprObj);
		if (null != spriteObj)
		{
			spriteObj.SetActive(true);
			UISprite spr = spriteObj.GetComponent<UISprite>();
			if (null != spr)
			{
				// Digit 7 gives the sprite name number_honor_07; callers pass single digits from
				// NumToComboAnimation.
				spr.spriteName = "number_honor_0" + num;
				spr.MakePixelPerfect();
			}
		}
	}


    private void OnMainPlayerDeath(object arg)
    {
        var some = RCD.Some();
        if (some != null)
        {
            // The revive time comes from config, or 10 seconds when the config row is missing or
            // the value is 0.
            if (some.AncientReviveTime != 0)
            {
                m_ReliveLastTime = some.AncientReviveTime;
            }
            else
            {
                m_ReliveLastTime = 10;
            }
        }
        else
        {
            m_ReliveLastTime = 10f;
        }

        // Removing first means a second death during an active countdown does not add another
        // ResetRecorveTime timer.
        UtilGlobalTimer._RemoveTimer(ResetRecorveTime);
        UtilGlobalTimer._AddTimer(0.2f, ResetRecorveTime, false);



        m_DeadPanelObj.SetActive(true);

        // Shows the full time immediately instead of waiting for the first tick.
        _ResetRebornTime();
    }

    private void OnRelivePlayerDeathReliveClientCmd(object arg)
    {
        // Reached both from the relive command and from the local countdown expiring in
        // ResetRecorveTime.
        UtilGlobalTimer._RemoveTimer(ResetRecorveTime);
        m_DeadPanelObj.SetActive(false);
    }

    private void OnRunHandlerEnter(object arg)
    {
        m_FirstTime = true;
    }


    private void ResetRecorveTime()
    {
        // Each call removes 0.2 s to match the timer interval; starting at 10, roughly 50 calls
        // bring it below zero and close the overlay.
        m_ReliveLastTime -= 0.2F;

        if (m_ReliveLastTime < 0)
        {
            OnRelivePlayerDeathReliveClientCmd(null);
        }
        else
        {
            _ResetRebornTime();
        }

    }

    private void _ResetRebornTime()
    {
        string strMsg = Localization.Get("AncientBattle_RebornTips");
        // Rounded to the nearest whole second, e.g. 9.8 shows 10.
        strMsg = string.Format(strMsg, Mathf.RoundToInt(m_ReliveLastTime).ToString());
        UIControlUtil.SetLabelText(gameObject, "RebornTips", strMsg);

       
    }

    void OnSyncInstanceStatus(object arg)
    {
        // The cast expects the event argument to be a SyncInstanceStatusClientCmd; only Ancient
        // instances open the panel, and only while it is hidden.
        SyncInstanceStatusClientCmd syncInstancestatus = (SyncInstanceStatusClientCmd)arg;
        if (syncInstancestatus.fb_type == (byte)SceneType.SceneType_Ancient
          && !visible)
        {
            ShowPanel();
        }
    }
}
