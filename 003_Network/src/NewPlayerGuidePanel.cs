/*
 * Runs the new-player guide flow: it decides when a guide may start, runs the guide's Lua script
 * as a coroutine stepped from Update, and ends or chains guides when the script stops. Global
 * events (run and login entry, opera timeline end, panel stack cleared) and the player's level
 * changes all funnel into NewPlayerGuideCheck, which passes a series of gates before calling
 * StartGuide. While a script waits for a click, the Lock methods place a trigger over the target
 * control, copy its look onto an overlay and suspend the coroutine; OnLockClickableTrigger resumes
 * it and forwards the click. m_CurrGuideId, m_WaitingGuide, m_GuideList and m_GuideLuaCoroutine
 * are the shared state that blocks or releases new guides. OnPanelAttach must run first, since
 * later methods use the child objects it finds without null checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;

public class NewPlayerGuidePanel : PanelBase
{
	/// <summary>
	/// Set in the constructor, so it points at the most recently constructed instance.
	/// </summary>
	public static NewPlayerGuidePanel Me;

	/// <summary>
	/// Registers the global event handlers and shows the panel at once, so the attach step that
	/// finds the child objects can run.
	/// </summary>
	public NewPlayerGuidePanel()
	{
		IsNeedShowPanelEffect   = false;
		IsNeedShowPlayerCurrency= false;
        Me                      = this;

		UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandler_Enter);
		UtilGlobalEvent._RegisterEvent(GlobalEvent.LoginHandler_Enter, OnLoginHandler_Enter);
		UtilGlobalEvent._RegisterEvent(GlobalEvent.OnOperaTimelineDestroy, OnOperaTimelineDestroy);
		UtilGlobalEvent._RegisterEvent(GlobalEvent.PanelStackCleared, OnPanelStackCleared);
		ShowPanel();
	}

	public bool IsGuidingLuaCoroutine(UniLuaCSharpCoroutine luaCor)
	{
		return (luaCor != null && m_GuideLuaCoroutine == luaCor);
	}

	/// <summary>
	/// Returns false only when the panel object exists, is active in the hierarchy, and has a guide
	/// coroutine that reports IsSuspend; every other case allows movement.
	/// </summary>
	public bool CanMove
	{
		get 
		{	
			if(null==gameObject)
			{
				return true;
			}else if(false==gameObject.activeInHierarchy)
			{
				return true;
			}else if(null==m_GuideLuaCoroutine)
			{
				return true;
			}else if(m_GuideLuaCoroutine.IsSuspend)
			{
				return false;
			}
			return true;
		}
	}
	
	
	/// <summary>
	/// Trigger types passed to NewPlayerGuideManager.CheckGuide. Filled in OnPanelAttach, so checks
	/// made before attach pass an empty list.
	/// </summary>
	private List<NewPlayerGuideTriggerType> m_GuideCheckList= new List<NewPlayerGuideTriggerType>();
	/// <summary>
	/// Queue of guide ids, read from the front by NewPlayerGuideCheck and OnGuideFinished and
	/// cleared on re-login; a non-empty queue also stops the back-town panel from showing.
	/// </summary>
	private List<int> m_GuideList                           = new List<int>();
	/// <summary>
	/// OnGuideFinished compares a queued guide's Map against PassiveGuide; entries at PassiveGuide
	/// or lower (so -3 and -4) are removed from the queue without being started.
	/// </summary>
	public const int PassiveDontSaveGuide                   = -4;
	public const int PassiveGuide                           = -3;
	/// <summary>
	/// Zero means no script guide is running; any other value makes NewPlayerGuideCheck return at
	/// once.
	/// </summary>
	public uint m_CurrGuideId                               = 0;
	/// <summary>
	/// Id scheduled by the delayed StartGuide overload; while it is non-zero new checks are
	/// blocked. StartGuide(int) resets it to zero.
	/// </summary>
	private uint m_WaitingGuide                             = 0;
	/// <summary>
	/// Panel the suspended script is waiting on; Update resumes the coroutine once that panel is
	/// visible or cannot be found.
	/// </summary>
	private string m_WaitingPanel                           = "";

	private UniLuaCSharpCoroutine m_GuideLuaCoroutine       = null;
	
	private GameObject WeakGuideTrigger_template;
	private GameObject m_LockClickableTrigger;
	private GameObject SkipButton;
	private UISprite m_LockedSprite;
	private UISprite m_LockChildSprite;
	private UILabel m_LockChildLabel;
	/// <summary>
	/// These three fields and m_LockContrlType record the locked target so OnLockClickableTrigger
	/// can look it up again at click time.
	/// </summary>
	private string m_CurrLockPanelName                      = "";
	private string m_CurrLockCtrlPath                       = "";
	private uint m_CurrLockId                               = 0;
	/// <summary>
	/// Names of a child label and sprite under the locked control whose look is copied onto the
	/// overlay; each name is used once and then reset to empty, even when no child is found.
	/// </summary>
	public string m_CurrLockChildLabel                      = "";
	public string m_CurrLockChildSprite                     = "";
	private GameObject m_IconBirthController;
	/// <summary>
	/// Turned on while a script guide runs or when a lock call passes cover as true, and off when
	/// the guide finishes.
	/// </summary>
	private GameObject m_SpriteCollider;
	private GuideLockControlType m_LockContrlType           = GuideLockControlType.None;
	
	private GameObject m_SpicalGuideDragonSoulEquip;

	/// <summary>
	/// Hides the locked sprite and forgets the lock target and waiting panel. It leaves
	/// m_LockClickableTrigger and the child-name strings as they are.
	/// </summary>
	private void clearLockInfo()
	{
		if(null!=m_LockedSprite)
		{
			m_LockedSprite.gameObject.SetActive(false);
		}
		m_WaitingPanel                          = "";
		
		m_CurrLockPanelName                     = "";
		m_CurrLockCtrlPath                      = "";
		m_CurrLockId                            = 0;
		m_LockContrlType                        = GuideLockControlType.None;
	}

	/// <summary>
	/// Finds the named child objects and hides most of them; the Lock, Icon and WeakGuide methods
	/// dereference these fields directly.
	/// </summary>
	protected override void OnPanelAttach()
	{
        IsNeedShowPanelEffect       = false;
        IsNeedShowPlayerCurrency    = false;
		base.OnPanelAttach();
		
		PanelManager.Me.addPanelToUpdateList(this);
		
		m_GuideCheckList.Add(NewPlayerGuideTriggerType.Level);
		m_GuideCheckList.Add(NewPlayerGuideTriggerType.FetchItem);
		m_GuideCheckList.Add(NewPlayerGuideTriggerType.NearPlayer);
		m_GuideCheckList.Add(NewPlayerGuideTriggerType.FetchMail);
		
		WeakGuideTrigger_template   = CoreUtility.findGameObject(gameObject, "WeakGuideTrigger");
		WeakGuideTrigger_template.SetActive(false);
		
		SkipButton                  = CoreUtility.findGameObject(gameObject, "SkipButton");
		SkipButton.SetActive(false);
		
		m_LockClickableTrigger      = CoreUtility.findGameObject(gameObject, "LockClickableTrigger");
		m_LockClickableTrigger.SetActive(false);
		m_LockedSprite              = CoreUtility.findGameObjectComponent<UISprite>(m_LockClickableTrigger, "LockedSprite");
		m_LockChildSprite           = CoreUtility.findGameObjectComponent<UISprite>(m_LockedSprite.gameObject, "ChildSprite");
		m_LockChildLabel            = CoreUtility.findGameObjectComponent<UILabel>(m_LockedSprite.gameObject, "ChildLabel");

		m_SpriteCollider            = CoreUtility.findGameObject(gameObject, "SpriteCollider");
		m_SpriteCollider.SetActive(false);

		m_IconBirthController       = CoreUtility.findGameObject(gameObject, "IconBirthController");
		m_IconBirthController.SetActive(false);



		m_SpicalGuideDragonSoulEquip = CoreUtility.findGameObject(gameObject, "SpicalGuideDragonSoulEquip");

		// Snaps any existing alpha and scale tweens to their end values, so the icon controller
		// starts in its final state.
		TweenAlpha com_ta           = m_IconBirthController.GetComponent<TweenAlpha>();
		if (com_ta)
		{
			com_ta.value = com_ta.to;
		}
		TweenScale com_ts           = m_IconBirthController.GetComponent<TweenScale>();
		if(com_ts)
		{
			com_ts.value = com_ts.to;
		}
	}

	/// <summary>
	/// Each time the panel is asked to show, it also checks whether a guide should start.
	/// </summary>
	protected override void WantShowPanel()
	{
		base.WantShowPanel();
		NewPlayerGuideCheck();
	}

	/// <summary>
	/// On the first-battle map, skipping sends the enter-game message and closes the panel; on
	/// other maps it only ends a running script guide.
	/// </summary>
	private void OnSkipClicked()
	{
		if(RunHandler.CurrentMapFieldType == MapFieldType.FirstBattle)
		{
			if (FirstBattleGuidePanel.Me)
			{
				FirstBattleGuidePanel.Me.SendEnterGameMessage();
			}
			ClosePanel();
		}else
		{
			if (null != m_GuideLuaCoroutine)
			{
				OnGuideFinished();
			}
		}
	}

	private void OnPanelStackCleared(object arg)
	{
		// Waits 0.4 seconds before checking for a guide after the panel stack empties.
		UtilGlobalTimer._AddOnceTimer(0.4f, NewPlayerGuideCheck, true);
	}

	/// <summary>
	/// The argument is the opera table id. If the opera entry names an AfterGuide, that guide
	/// starts directly. Otherwise, only on the Rest map, the HUD is shown and SysPlaCardPanel gets
	/// its first-time check before any guide; if that panel becomes logically visible, the guide
	/// check is skipped.
	/// </summary>
	private void OnOperaTimelineDestroy(object arg)
	{
		if (null == arg)
		{
			return;
		}
		int sd_opera_table_id	= (int)arg;
		OperaEntry e_sd_opera   = RCD.OperaEntry(sd_opera_table_id);
		if(null == e_sd_opera || e_sd_opera.AfterGuide == 0)
		{
			if(RunHandler.CurrentMapFieldType == MapFieldType.Rest)
			{
				if(!HUDPanel.Me.visible)
				{
					HUDPanel.Me.ShowPanel();
				}
				if(SysPlaCardPanel.Me && SysPlaCardPanel.Me.IsFirstTime)
				{
					SysPlaCardPanel.Me.CheckFirstTimeShow();        //first time check SysPlaCardPanel
					if(SysPlaCardPanel.Me.logicVisible)
					{
						return;
					}
				}
				NewPlayerGuideCheck();
			}
			return;
		}
		StartGuide(e_sd_opera.AfterGuide);
	}
	
	//重登下线
	private void OnLoginHandler_Enter(object arg)
	{
		// Drops all guide progress: the running coroutine is stopped before the UI controls are
		// reset. Only the lock and collider cleanup needs the panel object.
		m_CurrGuideId               = 0;
		m_GuideList.Clear();
		if(null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Stop();
			m_GuideLuaCoroutine     = null;
		}
        NewPlayerGuideUtil.UpdateUIControl_Reset();
		if(null == gameObject)
		{
			return;
		}
		clearLockInfo();
		m_SpriteCollider.SetActive(false);
	}

	private void OnRunHandler_Enter(object arg)
	{
		// 引导必须在主界面打开后才开启
		if (CheckShowBackTownPanel())
		{
			return;
		}

		if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
		{
			ShowPanel();
		}
		// 监听角色等级变化
		EntityBaseComponent main_player  = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if (null != main_player)
		{
			// Each level change reruns NewPlayerGuideCheck, so level-triggered guides can start
			// during play.
			main_player.ConnectProperty("Level", OnMainPlayerLevelChanged);
		}
		
		NewPlayerGuideCheck();

		if(null == gameObject)
		{
			return;
		}
		SkipButton.SetActive(false);
	}
	
	private void OnMainPlayerLevelChanged(string property, object oldVal, object newVal)
	{
		NewPlayerGuideCheck();
	}

	/// <summary>
	/// Returns true only on the Rest map when no guide work is pending. A visible SysPlaCardPanel,
	/// a waiting guide, a queued guide or a guide found by CheckGuide each reset
	/// BackTownShowPanelUtil.PanelType to None and return false, so guides take priority. For
	/// example, a queue holding one id returns false, and OnRunHandler_Enter then starts that id
	/// through NewPlayerGuideCheck.
	/// </summary>
	private bool CheckShowBackTownPanel()
	{
		if (RunHandler.CurrentMapFieldType != MapFieldType.Rest)
		{
			return false;
		}
		if (SysPlaCardPanel.Me)
		{
			if ( SysPlaCardPanel.Me.visible || SysPlaCardPanel.Me.logicVisible)   //又来了，SysPlaCardPanel
			{
				BackTownShowPanelUtil.PanelType   = BackTownShowPanelType.None;
				return false;
			}
		}
		if (m_WaitingGuide > 0)
		{
			BackTownShowPanelUtil.PanelType       = BackTownShowPanelType.None;
			return false;
		}
		if (m_GuideList.Count > 0)
		{
			BackTownShowPanelUtil.PanelType       = BackTownShowPanelType.None;
			return false;
		}
		int guideId = TSingleton<NewPlayerGuideManager>.Me.CheckGuide(m_GuideCheckList);
		if (-1 != guideId)
		{
			BackTownShowPanelUtil.PanelType       = BackTownShowPanelType.None;
			return false;
		}
		BackTownShowPanelUtil.ShowPanel();
		return true;
	}

	/// <summary>
	/// Gates, in order: SysPlaCardPanel, loading panel, camera mask, playing timelines, a running
	/// guide. Then the panel is shown, and the check stops if any panel is on the visible stack. UI
	/// controls are refreshed, and a delayed guide blocks the rest. The queued list is tried before
	/// asking the manager, and -1 from CheckGuide means no guide is due.
	/// </summary>
	public void NewPlayerGuideCheck()
	{
		if (SysPlaCardPanel.Me)
		{
			if ( SysPlaCardPanel.Me.visible || SysPlaCardPanel.Me.logicVisible)   //又来了，SysPlaCardPanel
			{
				return;
			}
		}

		if (LoadingPanel.Me.visible)
		{
			return;
		}
        if (CameraMaskPanel.Me.visible)
        {
            return;
        }
		if(TSingleton<SDOperaSystem>.Me.playingTimelineCount > 0)
		{
			return;
		}
		if(m_CurrGuideId != 0)
		{
			return;
		}

		ShowPanel();
		if(PanelBase.VisiblePanelStack.Count > 0)
		{
			return;
		}

        NewPlayerGuideUtil.UpdateUIControl_Enable();
        NewPlayerGuideUtil.UpdateUIControl_Visible();

		if(null == gameObject)
		{
			return;
		}
		if(0 != m_WaitingGuide)
		{
			return;
		}
		Debug.Log("NewPlayerGuideCheck");
		if(0<m_GuideList.Count)
		{
			StartGuide(m_GuideList[0]);
			return;
		}
		int guideId = TSingleton<NewPlayerGuideManager>.Me.CheckGuide(m_GuideCheckList);
		if (-1 != guideId)
		{
			StartGuide(guideId);
		}
	}

	/// <summary>
	/// Hides the special dragon-soul equip object and any stale lock each time the panel is
	/// enabled.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		clearLockInfo();
		m_SpicalGuideDragonSoulEquip.SetActive(false);
	}

	/// <summary>
	/// Disabling the panel ends the running script by stopping its coroutine, and removes every
	/// weak-guide marker.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		clearLockInfo();
		if(null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Stop();
			m_GuideLuaCoroutine     = null;
		}
		WeakGuideAgent.DestroyAll();
	}

	/// <summary>
	/// Called each frame because OnPanelAttach added the panel to the update list. The
	/// waiting-panel check runs before Execute, so a resumed script can step in the same frame.
	/// </summary>
	public override void Update()
	{
		if(null != m_GuideLuaCoroutine)
		{
			if(m_GuideLuaCoroutine.IsForceSuspend && false==string.IsNullOrEmpty(m_WaitingPanel))
			{
                PanelBase panel = PanelManager.GetPanel(m_WaitingPanel);
                if (panel == null || panel.visible)
                {
                    m_GuideLuaCoroutine.Resume();
                    m_WaitingPanel          = "";
                }
			}
			// Execute returning false is treated as the script having ended.
			if (false == m_GuideLuaCoroutine.Execute())
			{
                OnGuideFinished();
			}
		}
	}

	/// <summary>
	/// A delay of 0.001 seconds or less starts the guide at once. Asking again for the id already
	/// waiting is ignored; a different id replaces m_WaitingGuide, while each scheduled timer still
	/// calls StartGuide with its own id.
	/// </summary>
	public void StartGuide(int guide, float delay)
	{
        if (delay <= 0.001f)
        {
            StartGuide(guide);
            return;
        }
		if (guide == m_WaitingGuide)
		{
			return;
		}
		m_WaitingGuide = (uint)guide;
		TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(delay, 
			delegate()
			{
				StartGuide(guide);
			}, false
		);
	}
	/// <summary>
	/// Starts the script on a throwaway coroutine and stops it straight away; it is never stored or
	/// stepped in Update.
	/// </summary>
	private void DoWeakGuide(NewPlayerGuide guide)
	{
		if (string.IsNullOrEmpty(guide.Script))
		{
			return;
		}
		UniLuaCSharpCoroutine coroutine = new UniLuaCSharpCoroutine();
		coroutine.Start(guide.Script);
		coroutine.Stop();
	}
	
	/// <summary>
	/// Any running script guide is ended first, which can itself schedule a follow-up. The guide is
	/// reported to the server before the weak and script branches, so weak guides, empty scripts
	/// and scripts that fail to start are all reported.
	/// </summary>
	public void StartGuide(int guide_id)
	{
		m_SpicalGuideDragonSoulEquip.SetActive(false);
		m_WaitingGuide     = 0;
		if (null != m_GuideLuaCoroutine)
		{
			OnGuideFinished();
		}
		if(m_CurrGuideId == guide_id)
		{
			return;
		}
        
        NewPlayerGuide e_guide = RCD.NewPlayerGuide(guide_id);
        if (null == e_guide)
        {
            return;
        }
        TSingleton<NewPlayerGuideManager>.Me.SendGuideBeginToServer((ushort)guide_id);
        // Non-Auto guides enable UI controls only when the player entity exists.
        if (NewPlayerGuideTriggerType.Auto != (NewPlayerGuideTriggerType)e_guide.TriggerType)
        {
            EntityBaseComponent main_player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (main_player)
            {
                NewPlayerGuideUtil.UpdateUIControl_Enable();
            }
        }

        // Weak guides never set m_CurrGuideId. After finishing, a new check runs only when nothing
        // is running, waiting or covering the screen.
        if (e_guide.IsWeakGuide)
        {
            DoWeakGuide(e_guide);
            OnGuideFinished();
            if (0 == m_CurrGuideId && 0 == m_WaitingGuide && PanelBase.VisiblePanelStack.Count <= 0)
            {
                NewPlayerGuideCheck();
            }
            return;
        }

		// Set before the script checks, so that OnGuideFinished can look up this guide's
		// FollowGuide even when the script is empty or fails to start.
		m_CurrGuideId      = (uint)guide_id;
        if (string.IsNullOrEmpty(e_guide.Script))
        {
            OnGuideFinished();
            return;
        }
		m_GuideLuaCoroutine= new UniLuaCSharpCoroutine();
		if(!m_GuideLuaCoroutine.Start(e_guide.Script))
		{
			m_GuideLuaCoroutine = null;
            OnGuideFinished();
            return;
		}
        // While a script guide runs, the cover is shown and weak-guide markers are disabled;
        // OnGuideFinished reverses both.
        m_SpriteCollider.SetActive(true);
        WeakGuideAgent.DisableAll();
	}

    /// <summary>
    /// Restores the UI and reads the current id before zeroing it. Update stops stepping the
    /// coroutine once the field is null. If the finished guide has a FollowGuide that is not done,
    /// that guide starts after 0.2 seconds. Otherwise, when nothing is waiting, the queue is
    /// drained from the front.
    /// </summary>
    private void OnGuideFinished()
    {
        WeakGuideAgent.EnableAll();
        uint current_guide          = m_CurrGuideId;
        SkipButton.SetActive(false);
        NewPlayerGuideUtil.UpdateUIControl_Visible();
        m_GuideLuaCoroutine         = null;
        m_CurrGuideId               = 0;
        m_SpriteCollider.SetActive(false);
        NewPlayerGuide current_e  = RCD.NewPlayerGuide((int)current_guide);
        if (null != current_e && current_e.FollowGuide != 0 
            && !TSingleton<NewPlayerGuideManager>.Me.IsGuideDone(current_e.FollowGuide))
        {
            StartGuide(current_e.FollowGuide, 0.2f);
        }
        else
        {

            if (0 == m_WaitingGuide && m_GuideList.Count > 0)
            {
                int next_guide = m_GuideList[0];
                // Walks the queue until it finds a guide whose Map is above PassiveGuide and
                // starts it after 0.5 seconds. For example, with [12, 15], where 12 has Map -3 and
                // 15 has Map 2, both are removed and 15 is scheduled. A front id of zero or less
                // stops the walk and stays in the list.
                while (next_guide > 0)
                {
                    m_GuideList.RemoveAt(0);
                    NewPlayerGuide e_next_guide = RCD.SelectDic<int, NewPlayerGuide>(next_guide);

                    if (e_next_guide.Map > PassiveGuide)
                    {
                        StartGuide(next_guide, 0.5f);
                        return;
                    }
                    else
                    {
                        if (0 == m_GuideList.Count)
                        {
                            return;
                        }
                        next_guide = m_GuideList[0];
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Copies the style, size, text and position of the named child label and sprite from the real
	/// control onto the overlay children, so the highlighted copy matches what it covers.
	/// </summary>
	private void UpdateLockedChild(Transform target)
	{
		if (null == target)
		{
			return;
		}
		if (false == string.IsNullOrEmpty(m_CurrLockChildLabel))
		{
			UILabel label_child         = CoreUtility.findGameObjectComponentX<UILabel>(target.gameObject, m_CurrLockChildLabel);
			m_CurrLockChildLabel = "";
			if (label_child)
			{
				m_LockChildLabel.fontSize           = label_child.fontSize;
				m_LockChildLabel.color              = label_child.color;
				m_LockChildLabel.effectStyle        = label_child.effectStyle;
				m_LockChildLabel.effectColor        = label_child.effectColor;
				m_LockChildLabel.effectDistance     = label_child.effectDistance;
				m_LockChildLabel.spacingX           = label_child.spacingX;
				m_LockChildLabel.spacingY           = label_child.spacingY;
				
				m_LockChildLabel.applyGradient      = label_child.applyGradient;
				m_LockChildLabel.gradientBottom     = label_child.gradientBottom;
				m_LockChildLabel.gradientTop        = label_child.gradientTop;
				m_LockChildLabel.alignment          = label_child.alignment;
				m_LockChildLabel.overflowMethod     = label_child.overflowMethod;
				m_LockChildLabel.width              = label_child.width;
				m_LockChildLabel.height             = label_child.height;

				m_LockChildLabel.text               = label_child.text;
				m_LockChildLabel.enabled            = true;
				m_LockChildLabel.transform.position = label_child.transform.position;
			}
		}
		
		if (false == string.IsNullOrEmpty(m_CurrLockChildSprite))
		{
			UISprite sprite_child       = CoreUtility.findGameObjectComponentX<UISprite>(target.gameObject, m_CurrLockChildSprite);
			m_CurrLockChildSprite = "";
			if (sprite_child)
			{
				m_LockChildSprite.color             = sprite_child.color;
				m_LockChildSprite.type              = sprite_child.type;
				m_LockChildSprite.fillDirection     = sprite_child.fillDirection;
				m_LockChildSprite.fillAmount        = sprite_child.fillAmount;
				m_LockChildSprite.flip              = sprite_child.flip;
				m_LockChildSprite.invert            = sprite_child.invert;
				m_LockChildSprite.width             = sprite_child.width;
				m_LockChildSprite.height            = sprite_child.height;

				m_LockChildSprite.atlas             = sprite_child.atlas;
				m_LockChildSprite.spriteName        = sprite_child.spriteName;
				m_LockChildSprite.enabled           = true;
				m_LockChildSprite.transform.position= sprite_child.transform.position;
			}
		}
	}

	/// <summary>
	/// Hides all three overlay parts, then takes the look from the first match on the target: its
	/// own UISprite, else a UIToggle's active sprite, else a UIItemGrid's icon. With no match the
	/// main sprite stays hidden, though copied children may still show.
	/// </summary>
	private void UpdateLockedSprite(Transform target)
	{
		m_LockChildLabel.enabled            = false;
		m_LockChildSprite.enabled           = false;
		m_LockedSprite.enabled              = false;
		UpdateLockedChild(target);
		UISprite sprite                     = target.GetComponent<UISprite>();
		if (sprite)
		{
			m_LockedSprite.enabled          = true;
			m_LockedSprite.atlas            = sprite.atlas;
			m_LockedSprite.type             = sprite.type;
			m_LockedSprite.spriteName       = sprite.spriteName;
			m_LockedSprite.width            = sprite.width;
			m_LockedSprite.height           = sprite.height;
			return;
		}
		UIToggle toggle                     = target.GetComponent<UIToggle>();
		if (toggle)
		{
			UISprite sprite_toggle          = toggle.activeSprite as UISprite;
			m_LockedSprite.enabled          = true;
			m_LockedSprite.atlas            = sprite_toggle.atlas;
			m_LockedSprite.type             = sprite_toggle.type;
			m_LockedSprite.spriteName       = sprite_toggle.spriteName;
			m_LockedSprite.width            = sprite_toggle.width;
			m_LockedSprite.height           = sprite_toggle.height;
			return;
		}
		UIItemGrid grid                     = target.GetComponent<UIItemGrid>();
		if (grid)
		{
			m_LockedSprite.enabled          = true;
			m_LockedSprite.type             = grid.Icon.type;
			m_LockedSprite.atlas            = grid.Icon.atlas;
			m_LockedSprite.spriteName       = grid.Icon.spriteName;
			m_LockedSprite.width            = grid.Icon.width;
			m_LockedSprite.height           = grid.Icon.height;
		}
	}

    /// <summary>
    /// Records the panel the script waits on, sets the cover, and suspends the coroutine; Update
    /// later resumes it.
    /// </summary>
    public void WaitPanelShown(string panel_name, bool cover)
    {
        m_WaitingPanel                      = panel_name;
        m_SpriteCollider.SetActive(cover);
        if (null != m_GuideLuaCoroutine)
        {
            m_GuideLuaCoroutine.Suspend();
        }
    }

	/// <summary>
	/// Clears the old lock, then shows the overlay and cover before looking the control up. On
	/// success the trigger moves to the control's world position and the script stays suspended
	/// until OnLockClickableTrigger runs.
	/// </summary>
	public bool LockClickableControl(string panel_name, string ctrl_path, bool cover)      //切入点
	{
		clearLockInfo();
		m_LockedSprite.gameObject.SetActive(true);
		
		m_SpriteCollider.SetActive(cover);

		Transform trans                     = NewPlayerGuideUtil.findControl(panel_name, ctrl_path);
		if(null == trans)
		{
			return false;
		}
		
		m_LockClickableTrigger.transform.position           = trans.position;
		m_LockClickableTrigger.SetActive(true);
		
		m_CurrLockPanelName                 = panel_name;
		m_CurrLockCtrlPath                  = ctrl_path;
		m_LockContrlType                    = GuideLockControlType.None;

		UpdateLockedSprite(trans);
		if (null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Suspend();
		}
		return true;
	}

	/// <summary>
	/// Places the trigger at a local position with a blank overlay. Its lock type is FixedPosition,
	/// which at click time falls to the default branch and searches with the panel name and path
	/// cleared to empty.
	/// </summary>
	public bool LockClickableFixedPosition(Vector3 pos, bool cover)
	{
		clearLockInfo();
		m_LockChildLabel.enabled            = false;
		m_LockChildSprite.enabled           = false;
		m_LockedSprite.gameObject.SetActive(true);
		m_LockedSprite.spriteName           = "";

		m_SpriteCollider.SetActive(cover);
		
		m_LockClickableTrigger.transform.localPosition      = pos;
		m_LockClickableTrigger.SetActive(true);

		m_LockContrlType                    = GuideLockControlType.FixedPosition;

		if (null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Suspend();
		}
		return true;
	}

	/// <summary>
	/// An item id of zero falls back to a plain control lock; any other id locks the grid holding
	/// that item.
	/// </summary>
	public bool LockClickableItem(string panel_name, string ctrl_path, uint item_base_id, bool cover)
	{
		if(0 == item_base_id)
		{
			return LockClickableControl(panel_name, ctrl_path, cover);
		}

		clearLockInfo();
		m_LockedSprite.gameObject.SetActive(true);		
		
		m_SpriteCollider.SetActive(cover);

		Transform trans                     = NewPlayerGuideUtil.findItemControl(panel_name, ctrl_path, item_base_id);
		if(null == trans)
		{
			return false;
		}
		
		m_LockClickableTrigger.transform.position           = trans.position;
		m_LockClickableTrigger.SetActive(true);

		m_CurrLockPanelName                 = panel_name;
		m_CurrLockCtrlPath                  = ctrl_path;
		m_LockContrlType                    = GuideLockControlType.ItemBaseId;
		m_CurrLockId                        = item_base_id;

		UpdateLockedSprite(trans);
		if (null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Suspend();
		}
		return true;
	}

	/// <summary>
	/// Scans the sorted grids until it finds the item, stopping early at the first empty grid or
	/// grid with no item data. Scrolls to the item's row as row index over total rows. For example,
	/// with 5 columns, index 12 and MaxItemCount 40, the offset is 2 / 8 = 0.25. The lock is saved
	/// under the character panel's package path, so the click looks the item up again by id.
	/// </summary>
	public bool LockCharacterPanelScrollViewItem(uint item_base_id, bool cover)
	{
		if(0 == item_base_id)
		{
			return false;
		}
		clearLockInfo();
		m_LockedSprite.gameObject.SetActive(true);		
		
		m_SpriteCollider.SetActive(cover);
		UIItemPackageContainerPackage items = CharacterPanel.Me.ItemPackage;
		if(null == items)
		{
			return false;
		}
		UIItemGrid target_grid              = null;
		int target_index                    = -1;
		for(int i=0; i<items.SortedItemCount; ++i)
		{
			UIItemGrid grid                 = items[i];
			if(null == grid)
			{
				break;
			}
			ClientItemData item             = grid.GridItemData;
			if(null == item)
			{
				break;
			}
			if(item.ItemBaseID == item_base_id)
			{
				target_grid                 = grid;
				target_index                = i;
				break;
			}
		}

		if(null == target_grid)
		{
			return false;
		}
		UITable tbl                         = items.GetComponent<UITable>();
		if(null == tbl || tbl.columns==0)
		{
			return false;
		}
		float offset                        = (float)(target_index/tbl.columns) / (float)(items.MaxItemCount/tbl.columns);
		UIScrollView sv                     = items.GetComponentInParent<UIScrollView>();
		if(null == sv)
		{
			return false;
		}
		sv.SetDragAmount(0.0f, offset, false);
		
		Transform trans                     = target_grid.transform;
		m_LockClickableTrigger.transform.position           = trans.position;
		m_LockClickableTrigger.SetActive(true);

		m_CurrLockPanelName                 = "CharacterPanel";
		m_CurrLockCtrlPath                  = "Role_Package.ItemPackageContainer.PackageBag";
		m_LockContrlType                    = GuideLockControlType.ItemBaseId;
		m_CurrLockId                        = item_base_id;
		
		UpdateLockedSprite(trans);
		if (null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Suspend();
		}
		return true;
	}

	/// <summary>
	/// Resumes the script first, then looks the target up again from the saved panel, path and id
	/// instead of keeping a Transform. The click is forwarded through UICamera.Notify only when the
	/// target has an enabled Collider.
	/// </summary>
	private void OnLockClickableTrigger()
	{
		if (null != m_GuideLuaCoroutine)
		{
			m_GuideLuaCoroutine.Resume();
		}
		m_LockClickableTrigger.SetActive(false);
		
		Transform trans                     = null;
		switch(m_LockContrlType)
		{
		case GuideLockControlType.None:
			trans                           = NewPlayerGuideUtil.findControl(m_CurrLockPanelName, m_CurrLockCtrlPath);
			break;
		case GuideLockControlType.ItemBaseId:
			trans                           = NewPlayerGuideUtil.findItemControl(m_CurrLockPanelName, m_CurrLockCtrlPath, m_CurrLockId);
			break;
		default:
			trans                           = NewPlayerGuideUtil.findControl(m_CurrLockPanelName, m_CurrLockCtrlPath);
			break;
		}
		clearLockInfo();
		m_CurrLockChildLabel                = "";
		m_CurrLockChildSprite               = "";
		if(null == trans)
		{
			return;
		}
		UnityEngine.Collider com_coll       = trans.GetComponent<Collider>();
		if(null == com_coll || false==com_coll.enabled)
		{
			return;
		}
		UICamera.Notify(trans.gameObject, "OnClick", null);
	}
	
	/// <summary>
	/// Shows the icon at the panel origin, fading alpha from 0.5 to 1 and scaling from 6x down to
	/// 1x over 0.3 seconds.
	/// </summary>
	public void IconBirth(string atlas, string image)
	{
		m_IconBirthController.SetActive(true);
		UISprite icon                       = CoreUtility.findGameObjectComponent<UISprite>(m_IconBirthController, "Icon");
		UIControlUtil.SetSprite(m_IconBirthController, "Icon", atlas, image);
		icon.MakePixelPerfect();
		
		m_IconBirthController.transform.localPosition               = Vector3.zero;
		TweenAlpha com_ta                   = TweenAlpha.Begin(m_IconBirthController, 0.3f, 1.0f);
		com_ta.from                         = 0.5f;
		TweenScale com_ts                   = TweenScale.Begin(m_IconBirthController, 0.3f, Vector3.one);
		com_ts.from                         = Vector3.one*6.0f;
	}
	
	/// <summary>
	/// Removes the scale and alpha tweens at once so they do not run alongside the move. The point
	/// (x, y, 0) is converted into this panel's local space and used as the position tween target.
	/// </summary>
	public void IconFlyTo(float dura, float x, float y)
	{
		TweenScale com_ts                       = m_IconBirthController.GetComponent<TweenScale>();
		if (com_ts)
		{
			GameObject.DestroyImmediate(com_ts);
			com_ts                              = null;
		}
		
		TweenAlpha com_ta                       = m_IconBirthController.GetComponent<TweenAlpha>();
		if (com_ta)
		{
			GameObject.DestroyImmediate(com_ta);
			com_ta                              = null;
		}

		Vector3 to_pos                          = gameObject.transform.InverseTransformPoint(x, y, 0.0f);
		TweenPosition com_tp                    = TweenPosition.Begin(m_IconBirthController, dura, to_pos);
	}
	
	/// <summary>
	/// Removes the move tween and shrinks the icon from full size to 0.1 over 0.5 seconds. A
	/// 1-second timer then deletes the scale tween and hides the controller.
	/// </summary>
	public void IconDisappear()
	{
		TweenPosition com_tp                    = m_IconBirthController.GetComponent<TweenPosition>();
		if (com_tp)
		{
			UnityEngine.Object.Destroy(com_tp);
			com_tp                              = null;
		}
		TweenScale com_ts                       = TweenScale.Begin(m_IconBirthController, 0.5f, 0.1f*Vector3.one);
		com_ts.from                             = Vector3.one;
		TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(1.0f, 
			delegate()
			{
				TweenScale InCom_ts             = m_IconBirthController.GetComponent<TweenScale>();
				if (InCom_ts)
				{
					GameObject.DestroyImmediate(InCom_ts);
					InCom_ts                    = null;
				}
				m_IconBirthController.SetActive(false);
			}, false
		);
	}

	/// <summary>
	/// Clones the hidden template as a child of the target, gives it a single WeakGuideAgent and
	/// resets its local transform so it sits on the target. These agents are the ones disabled
	/// while a script guide runs and destroyed when the panel is disabled.
	/// </summary>
	public void WeakGuide(GameObject target)
	{
		if(null==target)
		{
			return;
		}
		GameObject go_guide                 = NGUITools.AddChild(target, WeakGuideTrigger_template);
		if(null==go_guide)
		{
			return;
		}
		go_guide.SetActive(true);
		CoreUtility.AttachUniqueComponent<WeakGuideAgent>(go_guide);
		CoreUtility.clearLocalTransform(go_guide.transform);
	}
}
