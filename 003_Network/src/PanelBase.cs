/*
 * Base type for UI panels whose layout is loaded by class name, so show and close requests can
 * arrive before the layout exists and still take effect once it loads. ShowPanel and ClosePanel
 * record the intended visibility in m_logicVisible, then either toggle the GameObject directly or
 * run scale and alpha coroutines on a background behaviour, using curves read from PanelManager.
 * OnEnable and OnDisable keep a static stack of visible panels whose last entry is the front: a
 * depth-adjusting panel is pushed with its UIPanel depths lifted above the panel below, and on
 * leaving it is removed and its recorded depths are restored. The same transitions move the
 * event-capture panel, switch scene camera layers when a covering panel is open, and set the
 * currency bar for whichever panel is now on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 界面Panel的基类型。
/// </summary>
public class PanelBase
{
    /// <summary>
    /// Read by ShowPlayerCurrency on enable (only when IsNeedAdjustPanelDepth is set), and by
    /// OnDisable when this panel becomes the new stack top again.
    /// </summary>
    public bool IsNeedShowPlayerCurrency = true;
    /// <summary>
    /// Selects the animated path in ShowPanel and ClosePanel; when false the GameObject is
    /// activated or deactivated at once and no coroutine runs.
    /// </summary>
    public bool IsNeedShowPanelEffect = true;

    /// <summary>
    /// Tick length in seconds for both open and close animations; each tick advances the curve time
    /// by this amount and then waits this long.
    /// </summary>
    public const float PanelEffectAnimationDeltaTime = 0.05f;

    #region [Engine系统中需要的对Panel的操作，具体Panel的实现不需要关心]
    /// <summary>
    /// 该对象的PanelBase管理的UI所在的GameObject。
    /// </summary>
    private GameObject objThisPanel;
    /// <summary>
    /// 该Panel使用的最小Depth。
    /// </summary>
    public int m_FrontPanelDepth;
    /// <summary>
    /// 子Panel中的最大的Depth。
    /// </summary>
    public int m_TopChildPanelDepth;
    /// <summary>
    /// 该Panel是否需要将VisiblePanelStack中的内容清空。
    /// </summary>
    public bool IsNeedClearVisiblePanelStack;
    /// <summary>
    /// 该Panel是否会调整Depth，以防止遮挡住子弹出来的对话框。
    /// </summary>
    public bool IsNeedAdjustPanelDepth;
    /// <summary>
    /// 该Panel的系统Camera的Culling Mask是否需要遮挡住背后的系统Camera。
    /// </summary>
    public bool IsNeedCullColliderEvent;
    /// <summary>
    /// 如果这个Panel打开(visible == true)，那么它背后子Panel都不会被画出来。
    /// </summary>
    public bool IsCoverPanelStack;

    /// <summary>
    /// False while an open animation is in progress, true once it has finished or when no animation
    /// is used; OnDisable resets it.
    /// </summary>
    protected bool m_IsOpenFinished = false;
    /// <summary>
    /// Intended visibility, kept separate from the GameObject's active state so a show request made
    /// before the layout loads is honored by the gameObject setter.
    /// </summary>
    protected bool m_logicVisible = false;

    public delegate void OnPanelAniEnd();
    /// <summary>
    /// Called only at the end of the animated open and close routines, so it never fires when
    /// IsNeedShowPanelEffect is false.
    /// </summary>
    public OnPanelAniEnd onShowAniBack = null;
    public OnPanelAniEnd onCloseAniBack = null;

    /// <summary>
    /// Handles kept so a show animation can be stopped by ClosePanel and a close animation stopped
    /// by ShowPanel, preventing both from scaling the panel at once.
    /// </summary>
    Coroutine m_ShowPanelCoroutine;
    Coroutine m_ClosePanelCoroutine;

    public bool DisableShowPanelEffectOnce;

    /// <summary>
    /// Lets a panel reference be used directly as a condition; the comparison here is by reference,
    /// so the result is true whenever the reference is not null.
    /// </summary>
    public static implicit operator bool(PanelBase exists)
    {
        return !(null == exists);
    }

    #region [static 部分]
    /// <summary>
    /// 已经开启的Panel，按照打开前后顺序进行的记录。
    /// </summary>
    protected static List<PanelBase> VisiblePanelStack = new List<PanelBase>();

    /// <summary>
    /// Filled in OnPanelAttach with panels whose root UIPanel depth is negative;
    /// SetZeroLessPanel_DrawCallCovered walks this list.
    /// </summary>
    protected static List<PanelBase> VisiblePanelLessThanZeroDepth = new List<PanelBase>();

	public static int FrontPanelDepth 
    {
        get
        {
			// With an empty stack the front depth is 0, which is also the depth AdjustEventCapture
			// hands to the capture panel when nothing is open.
			if (0 == PanelBase.VisiblePanelStack.Count)
				return 0;
			return PanelBase.VisiblePanelStack[PanelBase.VisiblePanelStack.Count - 1].m_FrontPanelDepth;
		}
	}

    public static PanelBase FrontPanel 
    {
		get 
        {
			if (0 == PanelBase.VisiblePanelStack.Count)
				return null;
			// The most recently pushed panel is the front; BringMeToTop and OnEnable remove and
			// re-add a panel so it lands at this index.
			return PanelBase.VisiblePanelStack[PanelBase.VisiblePanelStack.Count - 1];
		}
	}

	public static int TopChildPanelDepth {
		get {
			if (0 == PanelBase.VisiblePanelStack.Count)
				return 0;
			// Highest child depth of the front panel; AdjustPanelDepth adds 2 to this to place the
			// next panel above every UIPanel of the current front.
			return PanelBase.VisiblePanelStack[PanelBase.VisiblePanelStack.Count - 1].m_TopChildPanelDepth;
		}
	}
    #endregion // [static 部分]
    #endregion [Engine系统中需要的对Panel的操作，具体Panel的实现不需要关心]

    /// <summary>
    /// 界面打开动画是否已经结束
    /// </summary>
    public bool IsOpenFinished
    {
        get { return m_IsOpenFinished; }
    }

    //------------------------------------------------------------------
    //------------------------------------------------------------------
    /// <summary>
    /// UI中每个Panel管理的UI子Panel对应的深度值（用于保留对象创建时的值）
    /// </summary>
    protected Dictionary<UIPanel, int> m_PanelDepthRecord = new Dictionary<UIPanel, int>();
    /// <summary>
    /// 该Panel上的子级界面，该Panel的显示状态的变化，会通知到SubPanel
    /// </summary>
    protected List<SubPanelBase> m_SubPanelList = new List<SubPanelBase>();
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    /// <summary>
    /// 通过后台的MonoBehaviour启动协程
    /// </summary>
    protected Coroutine StartCoroutine(IEnumerator routine)
    {
        // PanelBase is not a MonoBehaviour, so coroutines run on BackgroundWorker.Me and must also
        // be stopped through it.
        return BackgroundWorker.Me.StartCoroutine(routine);
    }

    /// <summary>
    /// 通过后台的MonoBehaviour停止协程
    /// </summary>
    protected void StopCoroutine(Coroutine routine)
    {
        BackgroundWorker.Me.StopCoroutine(routine);
    }
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    /// <summary>
    /// 获取界面的布局信息（界面如果要私有的布局信息集，可以通过WinFormEditer导入行的界面布局信息，
    /// 通过重载该函数进行明确）
    /// </summary>
    private string layout { get { return GetType().Name; } }

    /// <summary>
    /// Default layout class for panels that do not override it.
    /// </summary>
    public virtual LayoutClass LayoutClass
    {
        get
        {
            return LayoutClass.None;
        }
    }
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    /// <summary>
    /// 申请为这个界面加载UI资源 
    /// </summary>
    public void RequestLoadPanelResource()
    {
        // Skips loading when the UI is already attached, so repeated ShowPanel calls during a
        // pending load do not matter once it arrives.
        if (objThisPanel)
            return;

        // The layout key is the runtime class name, so each subclass loads the layout named after
        // itself.
        PanelManager.Me.LoadLayout(layout, new PanelManager.OnLoadedDelgetage(OnLayoutLoaded));
    }

    private void OnLayoutLoaded()
    {
        // The gameObject may already have been assigned directly; the callback then must not
        // attach it a second time.
        if (objThisPanel) // 可能会在加载回调之前，先直接显式设置过gameObject对象控件的引用
            return;

        // 至此UI资源已经加载完毕了，该这个对象的控件为这个控件
        GameObject obj = PanelManager.Me.getLayoutResource(layout);
        // A missing resource is only logged; the panel stays unattached and m_logicVisible keeps
        // whatever the last request set.
        if( null == obj )
        {
            Debug.LogError("OnLoayoutLoaded( " + layout + " , null )");
            return;
        }
        // Assigning through the property setter runs the attach sequence and any pending show.
        gameObject = obj;
    }

    /// <summary>
    /// 当要释放界面资源的时候被调用。
    /// </summary>
    public virtual void ReleasePanelResource() {}
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    /// <summary>
    /// 将这个界面关联的UI资源添加到MiddleGround中去。
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            return objThisPanel;
        }
        set
        {
            // Null assignments are ignored, so the current UI can never be cleared through this
            // setter.
            if (null == value)
                return;
            objThisPanel = value;
            // Makes sure the GameObject carries exactly one PanelBehaviour, which is later given
            // this panel as its handle.
            PanelBehaviour ct = CoreUtility.AttachUniqueComponent<PanelBehaviour>(objThisPanel);

            // Exceptions from subclass attach code are logged so the guide updates, hide and
            // pending show below still run; OnPanelAttach uses Dictionary.Add, so attaching the
            // same UIPanels again without OnPanelDetach throws here.
            try { OnPanelAttach(); }
            catch( Exception e ) { Debug.LogException(e); }

            NewPlayerGuideUtil.UpdateUIControl_Enable1(this);
            NewPlayerGuideUtil.UpdateUIControl_Visible1(this);

            // A panel closed, or never shown, while loading must stay hidden after attach.
            if (!m_logicVisible)
                gameObject.SetActive(false);

            ct.PanelHandle = this;

            // A ShowPanel or BringMeToTop call made before the layout loaded set m_logicVisible,
            // so the deferred show runs now.
            if (m_logicVisible)
            {
                try
                {
                    WantShowPanel();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>
    /// 当UI资源加载到OnLoadCompleted之后，这个函数会开始被调用，这个UI的Panel的行为从这个函数开始响应。
    /// </summary>
    protected virtual void OnPanelAttach()
    {
        // Starts inactive so the show path sees visible == false and runs its full activation and
        // animation sequence.
        gameObject.SetActive(false);
        UIPanel _Panel = gameObject.GetComponent<UIPanel>();
        if (_Panel && _Panel.depth < 0)
        {
            VisiblePanelLessThanZeroDepth.Add(this);
        }

        // Includes inactive children and the root UIPanel itself; the recorded depths are the base
        // offsets AdjustPanelDepth adds and later restores.
        UIPanel[] _Panels = gameObject.GetComponentsInChildren<UIPanel>(true);
        for (int Count = 0; Count < _Panels.Length; Count += 1)
        {
            m_PanelDepthRecord.Add(_Panels[Count], _Panels[Count].depth);
        }
    }

    /// <summary>
    /// 界面关联的UI与DataModel被释放的时候要被调用。
    /// </summary>
    protected virtual void OnPanelDetach()
    {
        // Clearing allows a later attach to record depths again without duplicate keys.
        m_PanelDepthRecord.Clear();
    }

    /// <summary>
    /// 作为ComponentBehaviour的一员，全局Update每帧会调用一次。
    /// </summary>
    public virtual void Update() {}
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    /// <summary>
    /// 继承类可以重载这个函数。进行界面显示之前，除了通过Me获取到我的UI以外，还有其他操作的时候可以重载它。
    /// </summary>
    protected virtual void WantShowPanel() {ShowPanel();}

    /// <summary>
    /// 通知显示这个UI，我的UI目标实例在调用此函数时，可以没有。
    /// </summary>
    public virtual void ShowPanel()
    {
        // Set before the null check so a load triggered here ends with the setter calling
        // WantShowPanel.
        m_logicVisible = true;

        if (null == gameObject)
        {
            RequestLoadPanelResource();
            return;
        }

        // Already-visible panels count as opened; the hidden path below overrides this when an
        // animation will run.
        m_IsOpenFinished = true;
        if (!visible)
        {
            m_IsOpenFinished = !IsNeedShowPanelEffect;
            gameObject.SetActive(true);
            if (IsNeedShowPanelEffect)
            {
                // Scale starts at zero on X and Y with Z kept at 1, so the open curve grows the
                // panel from a point.
                gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
                // Shared effect objects follow the panel's animation only for depth-adjusting
                // panels.
                if( IsNeedAdjustPanelDepth )
                {
                    for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                    {
                        ExtPanelEffectObject[Count].transform.localScale = new Vector3(0f, 0f, 1f);
                    }
                }

                // if needed, 取消关闭过程中的动画协成
                if( null != m_ClosePanelCoroutine )
                {
                    // A close animation still running would keep shrinking and then deactivate the
                    // panel, so it is cancelled before the open animation starts.
                    StopCoroutine(m_ClosePanelCoroutine);
                    m_ClosePanelCoroutine = null;
                }

                m_ShowPanelCoroutine = StartCoroutine(ShowPanelOnAnimationEnd());
                DisableShowPanelEffectOnce = false;
            }
        }
        else
        {
            // if needed, 取消关闭过程中的动画协成，并重新播放打开动画
            if (null != m_ClosePanelCoroutine)
            {
                // Showing a panel that is mid-close cancels the close and replays the open curve
                // from its start, clearing IsOpenFinished until it ends.
                StopCoroutine(m_ClosePanelCoroutine);
                m_ClosePanelCoroutine = null;
                m_IsOpenFinished = false;
                m_ShowPanelCoroutine = StartCoroutine(ShowPanelOnAnimationEnd());
            }
            // A panel that is already visible is still moved to the front of the stack.
            BringMeToTop();
        }
    }

    /// <summary>
    /// 通知显示这个UI，我的UI目标实例在调用此函数时，可以没有。
    /// </summary>
    public virtual void ShowPanelSubPage(int subPage)
    {
        // Same show flow as ShowPanel without BringMeToTop or IsOpenFinished updates; after a
        // pending load the setter's WantShowPanel path calls ShowPanel, not this method, and
        // OnPanelSubPageShow is not reached.
        m_logicVisible = true;

        if (null == gameObject)
        {
            RequestLoadPanelResource();
            return;
        }

        if (!visible)
        {
            gameObject.SetActive(true);
            if (IsNeedShowPanelEffect)
            {
                gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
                for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                {
                    ExtPanelEffectObject[Count].transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
                }

                // if needed, 取消关闭过程中的动画协成
                if (null != m_ClosePanelCoroutine)
                {
                    StopCoroutine(m_ClosePanelCoroutine);
                    m_ClosePanelCoroutine = null;
                }

                m_ShowPanelCoroutine = StartCoroutine(ShowPanelOnAnimationEnd());
                DisableShowPanelEffectOnce = false;
            }
        }
        else if (null != m_ClosePanelCoroutine)
        {
            StopCoroutine(m_ClosePanelCoroutine);
            m_ClosePanelCoroutine = null;
            m_ShowPanelCoroutine = StartCoroutine(ShowPanelOnAnimationEnd());
        }

        // Runs on every call that has a loaded GameObject, whether or not the panel was already
        // visible.
        OnPanelSubPageShow();
    }

    protected virtual void OnPanelSubPageShow()
    {

    }

    /// <summary>
    /// Animation ticks every PanelEffectAnimationDeltaTime until the accumulated step reaches the
    /// last scale key; with a last key at 0.3 about six ticks of 0.05 s run, and the tick that
    /// reaches or passes 0.3 snaps the scale to 1.
    /// </summary>
    IEnumerator ShowPanelOnAnimationEnd()
    {
        AnimationCurve openCurve = PanelManager.Me.GetComponent<NGUIX_PanelAnimationCurve>().OpenCurve;
        AnimationCurve openAlpha = PanelManager.Me.GetComponent<NGUIX_PanelAnimationCurve>().OpenAlpha;
        float fStep = 0f;
        float fLastTime = 0f;
        float fLastTimeAlpha = 0f;

        Keyframe[] openAlphaKeys = openAlpha.keys;
        // No alpha keys means no fade: alpha is set to 1 now and fLastTimeAlpha stays 0, so the
        // loop never touches alpha.
        if (openAlphaKeys.Length == 0)
        {
            gameObject.GetComponent<UIPanel>().alpha = 1f;
        }
        else
        {
            fLastTimeAlpha = openAlphaKeys[openAlphaKeys.Length - 1].time;
        }

        Keyframe[] openKeys = openCurve.keys;
        if (openKeys.Length == 0)
        {
            yield break;
        }
        fLastTime = openKeys[openKeys.Length - 1].time;
        
        // fStep is incremented before evaluation, so the first frame shows the curve at 0.05
        // rather than at 0.
        while (fStep < fLastTime)
        {
            fStep += PanelEffectAnimationDeltaTime;

            // The final tick snaps to full size instead of evaluating the curve, so the panel ends
            // exactly at scale 1 whatever the curve's last value.
            if (fStep >= fLastTime)
            {

                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                if (IsNeedAdjustPanelDepth)
                {
                    for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                    {
                        ExtPanelEffectObject[Count].transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                }
            }
            else
            {
                float fEvaluateTime = openCurve.Evaluate(fStep);
                Vector3 localScaleVec = new Vector3(fEvaluateTime, fEvaluateTime, 1f);
                gameObject.transform.localScale = localScaleVec;
                
                if (IsNeedAdjustPanelDepth)
                {
                    for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                    {
                        ExtPanelEffectObject[Count].transform.localScale = localScaleVec;
                    }
                }
            }

            // Alpha runs on the same step clock as scale; it is evaluated only when the alpha
            // curve's last key lies after time 0.
            if (fLastTimeAlpha > 0f)
            {
                float fAlphaEvaluateTime = openAlpha.Evaluate(fStep);
                gameObject.GetComponent<UIPanel>().alpha = fAlphaEvaluateTime;
                
                if (IsNeedAdjustPanelDepth)
                {
                    for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                    {
                        // Effect objects get a UIWidget attached on demand so their alpha can be
                        // driven.
                        UIWidget _Widget = CoreUtility.AttachUniqueComponent<UIWidget>(ExtPanelEffectObject[Count]);
                        _Widget.alpha = fAlphaEvaluateTime;
                    }
                }
            }

            // Tables and scroll views are re-laid out every tick because their content positions
            // change with the panel's scale.
            UITable[] _Tables = gameObject.GetComponentsInChildren<UITable>(true);
            for (int Count = 0; Count < _Tables.Length; Count += 1)
                _Tables[Count].Reposition();

            UIScrollView[] _ScrollViews = gameObject.GetComponentsInChildren<UIScrollView>(true);
            for (int Count = 0; Count < _ScrollViews.Length; Count += 1)
                _ScrollViews[Count].ResetPosition();

            yield return new WaitForSeconds(PanelEffectAnimationDeltaTime);
        }

        // Reached only after the loop, so the refresh, opened hook and callback run once the
        // animation completes.
        FinalShowPanelAnimation();
    }

    /// <summary>
    /// Forces the final state whatever the curves ended on: scale one, alpha 1, re-laid tables and
    /// scroll views, then refresh.
    /// </summary>
    void FinalShowPanelAnimation()
    {
        gameObject.transform.localScale = Vector3.one;
        gameObject.GetComponent<UIPanel>().alpha = 1f;

        UITable[] _Tables = gameObject.GetComponentsInChildren<UITable>(true);
        for (int Count = 0; Count < _Tables.Length; Count += 1)
            _Tables[Count].Reposition();

        UIScrollView[] _ScrollViews = gameObject.GetComponentsInChildren<UIScrollView>(true);
        for (int Count = 0; Count < _ScrollViews.Length; Count += 1)
            _ScrollViews[Count].ResetPosition();

        UIPanel _CurPanel = gameObject.GetComponent<UIPanel>();

        RefreshPanel();
        // Subclass hook for work that needs the fully opened panel; it is called only from here,
        // after the animated open.
        FunOnPanelOpened();

        // Marked finished before the callback so a callback reading IsOpenFinished sees true.
        m_IsOpenFinished = true;

        if (onShowAniBack != null)
            onShowAniBack();
    }

    /// <summary>
    /// 通知关闭这个UI
    /// </summary>
    public virtual void ClosePanel()
    {
        // Cleared even when the UI is not loaded, so a pending load attaches the panel hidden.
        m_logicVisible = false;

        if (null == gameObject)
        {
            return;
        }

        // A hidden panel needs no action; closing it does not touch any running coroutine.
        if (visible)
        {
            if (IsNeedShowPanelEffect)
            {
                // Stopping the open animation prevents it from snapping the scale back to 1 while
                // the close curve shrinks the panel.
                if( null != m_ShowPanelCoroutine )
                    StopCoroutine(m_ShowPanelCoroutine);
                m_ClosePanelCoroutine = StartCoroutine(ClosePanelOnAnimationEnd());
            }
            else
            {
                // Without effects the panel is deactivated at once and onCloseAniBack is not
                // called.
                gameObject.SetActive(false);
            }
        }
    }

    IEnumerator ClosePanelOnAnimationEnd()
    {
        // The coroutine starts a frame later, so it checks that the UI still exists before reading
        // it.
        if (null == gameObject)
            yield break;

        AnimationCurve closeCurve = PanelManager.Me.GetComponent<NGUIX_PanelAnimationCurve>().CloseCurve;
        AnimationCurve closeAlphaCurve = PanelManager.Me.GetComponent<NGUIX_PanelAnimationCurve>().CloseAlpha;

        float fStep = 0f;
        float fLastTimeAlpha = 0f;
        float fLastTime = 0f;

        Keyframe[] closeAlpha = closeAlphaCurve.keys;
        if (closeAlpha.Length == 0)
        {
            gameObject.GetComponent<UIPanel>().alpha = 1f;
        }
        else
        {
            fLastTimeAlpha = closeAlpha[closeAlpha.Length - 1].time;
        }

        Keyframe[] closeScale = closeCurve.keys;
        // No close scale keys means no animation: the panel is hidden right away and the close
        // callback is not called.
        if (closeScale.Length == 0)
        {
            gameObject.SetActive(false);
            yield break;
        }
        fLastTime = closeScale[closeScale.Length - 1].time;

        // Unlike the open routine there is no snap on the last tick; the final scale is whatever
        // the curve yields at the last step.
        while (fStep < fLastTime)
        {
            fStep += PanelEffectAnimationDeltaTime;
            float fActionTime = closeCurve.Evaluate(fStep);
            Vector3 localScaleVec = new Vector3(fActionTime, fActionTime, 1f);
            gameObject.transform.localScale = localScaleVec;
            if (IsNeedAdjustPanelDepth)
            {
                for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                {
                    ExtPanelEffectObject[Count].transform.localScale = localScaleVec;
                }
            }

            if (fLastTimeAlpha > 0f)
            {
                float fAlphaEvaluateTime = closeAlphaCurve.Evaluate(fStep);
                gameObject.GetComponent<UIPanel>().alpha = fAlphaEvaluateTime;
                if (IsNeedAdjustPanelDepth)
                {
                    for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
                    {
                        UIWidget _Widget = CoreUtility.AttachUniqueComponent<UIWidget>(ExtPanelEffectObject[Count]);
                        _Widget.alpha = fAlphaEvaluateTime;
                    }
                }
            }

            UITable[] _Tables = gameObject.GetComponentsInChildren<UITable>(true);
            for (int Count = 0; Count < _Tables.Length; Count += 1)
                _Tables[Count].Reposition();

            UIScrollView[] _ScrollViews = gameObject.GetComponentsInChildren<UIScrollView>(true);
            for (int Count = 0; Count < _ScrollViews.Length; Count += 1)
                _ScrollViews[Count].ResetPosition();


            yield return new WaitForSeconds(PanelEffectAnimationDeltaTime);
        }
        // One more layout pass and a full UIPanel refresh at the final scale before the panel is
        // hidden.
        UITable[] _Tables1 = gameObject.GetComponentsInChildren<UITable>(true);
        for (int Count = 0; Count < _Tables1.Length; Count += 1)
            _Tables1[Count].Reposition();

        UIScrollView[] _ScrollViews1 = gameObject.GetComponentsInChildren<UIScrollView>(true);
        for (int Count = 0; Count < _ScrollViews1.Length; Count += 1)
            _ScrollViews1[Count].ResetPosition();
        gameObject.GetComponent<UIPanel>().Refresh();

        gameObject.SetActive(false);
        // Shared effect objects are restored to full alpha and scale so the next panel that
        // animates them starts from a normal state.
        if (IsNeedAdjustPanelDepth)
        {
            for (int Count = 0, Length = ExtPanelEffectObject.Count; Count < Length; Count += 1)
            {
                UIWidget _Widget = CoreUtility.AttachUniqueComponent<UIWidget>(ExtPanelEffectObject[Count]);
                _Widget.alpha = 1f;
                ExtPanelEffectObject[Count].transform.localScale = Vector3.one;
            }
        }

        if (onCloseAniBack != null)
            onCloseAniBack();
    }

    protected virtual void FunOnPanelOpened()
    {
        
    }

    /// <summary>
    /// 增加关联到本panel上的子控件,子控件的visable变化会通知到Panel
    /// </summary>
    /// <param name="subPanel"></param>
    public void AddSubPanel(SubPanelBase subPanel)
    {
        // Duplicates are ignored, so each sub panel is notified at most once per enable or
        // disable.
        if (m_SubPanelList.Contains(subPanel))
            return;
        m_SubPanelList.Add(subPanel);
    }

    /// <summary>
    /// 移除掉本panel上的子控件,子控件的visable变化不会再通知到Panel
    /// </summary>
    /// <param name="subPanel"></param>
    public void RemoveSubPanel(SubPanelBase subPanel)
    {
        m_SubPanelList.Remove(subPanel);
    }

    /// <summary>
    /// 是否在逻辑上可见（一个panel只有可见之后，游戏逻辑才会更新panel中的各控件信息）
    /// </summary>
    public bool logicVisible
    {
        get { return m_logicVisible; }
    }

    /// <summary>
    /// 是否可见
    /// </summary>
    public bool visible
    {
        get 
        {
            if (null == gameObject)
                return false;

            // Uses activeSelf, so a panel whose own object is active counts as visible even if a
            // parent is inactive.
            return gameObject.activeSelf; 
        }
    }

    /// <summary>
    /// 将这个Panel提升到panel列表中的最上层(将Panel切换到界面最顶层显示)
    /// </summary>
    public void BringMeToTop()
    {
        if( null == gameObject )
        {
            // Without UI the request is only recorded; the gameObject setter shows the panel once
            // the layout loads.
            m_logicVisible = true;
            return;
        }

        if (!visible)
        {
            ShowPanel();
        }

        if (IsNeedAdjustPanelDepth)
        {
            // Removing first means AdjustPanelDepth reads TopChildPanelDepth from the panel below
            // rather than from this panel's own old depths.
            VisiblePanelStack.Remove(this);
            AdjustPanelDepth(true);
            VisiblePanelStack.Add(this);
        }

        if (IsNeedCullColliderEvent)
        {
            // Moves the capture panel to the new front depth after the stack order changed.
            AdjustEventCapture();
        }

        if (IsNeedAdjustPanelDepth)
        {
            // Subclass hook for being the front panel again, run only for panels that take part in
            // the depth stack.
            OnPanelReturnToStackTop();
        }
    }

    public static void ClearVisiblePanelStack()
    {
        // Closing iterates a copy while the real list is already empty, so panels can remove
        // themselves from the stack during the loop without breaking it.
        PanelBase[] _Stack = VisiblePanelStack.ToArray();
        VisiblePanelStack.Clear();

        foreach (PanelBase _Panel in _Stack)
        {
            _Panel.ClosePanel();
        }

        // The stack was just cleared, so FrontPanelDepth is 0 here and the capture panel follows
        // depth 0.
        if (EventCapturePanel.Me != null)
            EventCapturePanel.Me.FollowFrontPanel(FrontPanelDepth);
    }

    /// <summary>
    /// 当Panel的GameObject为Active的时候被调用，在非Active状态下，下面两个回调不会被调用。
    /// </summary>
    public virtual void OnEnable()
    {
        // 这个Panel打开的话要清理堆栈
        if (IsNeedClearVisiblePanelStack)
        {
            // A stack-clearing panel closes every other visible panel before pushing itself, so
            // its depth is computed from an empty stack: TopChildPanelDepth 0 gives front depth 2.
            PanelBase[] _Stack = VisiblePanelStack.ToArray();
            VisiblePanelStack.Clear();

            foreach (PanelBase _Panel in _Stack)
            {
                _Panel.ClosePanel();
            }

            AdjustEventCapture();
        }

        // 当panel关掉或者所有的panel关掉的时候，还原为原来的深度值;当panel打开的时候，根据panel栈中的值调整深度值
        if (IsNeedAdjustPanelDepth)
        {
            // Remove and re-add keeps the panel in the stack exactly once, as the last entry, with
            // depths one step above the previous front.
            VisiblePanelStack.Remove(this);
            AdjustPanelDepth(true);
            VisiblePanelStack.Add(this);
        }
        // 如果这个Panel能够挡住底层碰撞事件，那么每次This Panel被打开的时候都要调用该Panel刷新EventCapture位置
        if (IsNeedCullColliderEvent)
        {
            AdjustEventCapture();
        }

        // Panel遮挡资源渲染。
        if (IsCoverPanelStack)
        {
            // Recomputes which panels and scene layers are covered now that this panel is in the
            // stack.
            RefreshCoveredPanels();
        }

        if (IsNeedAdjustPanelDepth)
        {
            // The currency bar follows this panel only when it takes part in the depth stack.
            ShowPlayerCurrency();
        }

        foreach (SubPanelBase _Sub in m_SubPanelList)
        {
            _Sub.OnPanelEnable();
        }
    }

    /// <summary>
    /// 当Panel的GameObject不为Active的时候被调用，在非Active状态下，上面两个回调不会被调用。
    /// </summary>
    public virtual void OnDisable()
    {
        // Any later reopen has to finish again before IsOpenFinished reports true.
        m_IsOpenFinished = false;

        foreach (SubPanelBase _Sub in m_SubPanelList)
        {
            _Sub.OnPanelDisable();
        }

        // Removed before the capture, cover and top-of-stack updates below, so they all see the
        // panel underneath as the front.
        VisiblePanelStack.Remove(this);

        if (IsNeedAdjustPanelDepth)
        {
            // Restores the depths recorded at attach, undoing the offset added when the panel was
            // pushed.
            AdjustPanelDepth(false);
        }

        if (IsNeedCullColliderEvent)
        {
            AdjustEventCapture();
        }

        if (IsCoverPanelStack)
        {
            RefreshCoveredPanels();
        }

        // The new front panel decides the currency bar and gets its return-to-top hook; with an
        // empty stack the HUD decides and PanelStackCleared is raised.
        if (VisiblePanelStack.Count > 0)
        {
            if (TopDepthPanel.Me != null)
                TopDepthPanel.Me.SetPlayerCurrencyVisible(VisiblePanelStack[VisiblePanelStack.Count - 1].IsNeedShowPlayerCurrency);
            VisiblePanelStack[VisiblePanelStack.Count - 1].OnPanelReturnToStackTop();
        }
        else
        {
            if (TopDepthPanel.Me != null && HUDPanel.Me != null)
                TopDepthPanel.Me.SetPlayerCurrencyVisible(HUDPanel.Me.IsNeedShowPlayerCurrency);

            UtilGlobalEvent._TriggerEvent(GlobalEvent.PanelStackCleared, null);
        }
    }

    /// <summary>
    /// 被继承的类需要提供的具体显示函数(刷新界面显示，也就是说你可以把它想做为和数据无关的显示接口)
    /// </summary>
    protected virtual void OnPanelReturnToStackTop() {}

    /// <summary>
    /// 通知这个panel进行界面的刷新
    /// </summary>
    public virtual void RefreshPanel()
    {
   	    if( null == gameObject )
            return;

        UIPanel _Panel = gameObject.GetComponent<UIPanel>();
        if (_Panel)
        {
            // Invalidates the root panel, then refreshes each recorded sub panel that is active in
            // the hierarchy and enabled; the root is among the recorded panels, so it is refreshed
            // too when active.
            _Panel.Invalidate(true);
        }

        // UIPanel的Refresh方法会将panel所包含的所有子panel以及子控件全部更新一遍，会比较消耗性能
        foreach (UIPanel sub in m_PanelDepthRecord.Keys)
        {
            if (sub.gameObject.activeInHierarchy && sub.enabled)
                sub.Refresh();
        }
    }

    /// <summary>
    /// 调整panel的显示深度
    /// </summary>
    /// <param name="visible">值为true的话，是需要设置一个depth，值为false的话，恢复原来的depth</param>
    private void AdjustPanelDepth(bool visible)
    {
        if (null == gameObject)
            return;

        if (visible)
        {
            // Example: if the current front's top child depth is 10, this panel's front depth
            // becomes 12, and recorded depths 0 and 3 become 12 and 15, so m_TopChildPanelDepth
            // ends at 15.
            m_FrontPanelDepth = TopChildPanelDepth + 2;
            // Starts at the front depth so the maximum below is correct even when every recorded
            // depth is zero or negative.
            m_TopChildPanelDepth = m_FrontPanelDepth;
            foreach (KeyValuePair<UIPanel, int> info in m_PanelDepthRecord)
            {
                int nAdjust = m_FrontPanelDepth + info.Value;
                info.Key.depth = nAdjust;
                if (m_TopChildPanelDepth < nAdjust)
                {
                    m_TopChildPanelDepth = nAdjust;
                }
            }
        }
        else
        {
            foreach (KeyValuePair<UIPanel, int> info in m_PanelDepthRecord)
            {
                // The recorded depth is the one read at attach, so any depth change made by other
                // code while the panel was open is overwritten here.
                info.Key.depth = info.Value;
            }
        }
    }

    /// <summary>
    /// 设置玩家货币与信息显示状态
    /// </summary>
    private void ShowPlayerCurrency()
    {
        if (TopDepthPanel.Me != null)
        {
            TopDepthPanel.Me.SetPlayerCurrencyVisible(IsNeedShowPlayerCurrency);
        }
    }

    /// <summary>
    /// 调整EventCapturePanel的显示surface
    /// </summary>
    protected void AdjustEventCapture()
    {
        if (null != EventCapturePanel.Me)
        {
            // 如果和前View不需要隔离
            EventCapturePanel.Me.FollowFrontPanel(FrontPanelDepth);
            // With a single open panel that does not cull collider events, the capture panel drops
            // to depth 0 instead of following it.
            if (1 == VisiblePanelStack.Count && !VisiblePanelStack[0].IsNeedCullColliderEvent)
                EventCapturePanel.Me.FollowFrontPanel(0);
        }
    }

    /// <summary>
    /// 调整EventCapturePanel的显示surface
    /// </summary>
    protected void EventCaptureFollow(UIPanel panel)
    {
        if (null != EventCapturePanel.Me)
        {
            // Uses the given UIPanel's current depth, which can differ from the stack's front
            // depth.
            int nDepth = panel.depth;
            EventCapturePanel.Me.FollowFrontPanel(nDepth);
        }
    }

    #region [处理打开覆盖Panel隐藏实现]
    /// <summary>
    /// 设置Panel是否被覆盖
    /// </summary>
    /// <param name="covered"></param>
    private void SetPanelDrawCallCovered(PanelBase pan, bool covered)
    {
    }

    // depth == 0的Sence摄像机需要特殊处理
    private void SetZeroLessPanel_DrawCallCovered(bool covered)
    {
        foreach (PanelBase _Panel in VisiblePanelLessThanZeroDepth)
        {
            SetPanelDrawCallCovered(_Panel, covered);
        }

        // Covering clears the Default and Entity bits from the scene camera's culling mask, and
        // uncovering sets them again, leaving other layers unchanged.
        if( null != SDCameraSystem.Me && null != SDCameraSystem.Me.m_RealCamera )
        {
            if (covered)
                SDCameraSystem.Me.m_RealCamera.cullingMask &= ~LayerDefine.MakeMask("Default", "Entity");
            else
                SDCameraSystem.Me.m_RealCamera.cullingMask |= LayerDefine.MakeMask("Default", "Entity");
        }
    }

    protected void RefreshCoveredPanels()
    {
        // With nothing open the scene is always uncovered.
        if( VisiblePanelStack.Count <= 0 )
        {
            SetZeroLessPanel_DrawCallCovered(false);
            return;
        }

        if( 1 == VisiblePanelStack.Count )
        {
            // A single panel hides the scene only if it is itself a covering panel.
            SetZeroLessPanel_DrawCallCovered(VisiblePanelStack[0].IsCoverPanelStack);
            SetPanelDrawCallCovered(VisiblePanelStack[0], false);
        }
        else
        {
            bool IsAnyCoverStack = false;
            // Starts at index 1 so each panel is paired with the one below it: the lower panel's
            // covered flag is the upper panel's IsCoverPanelStack, and the bottom panel's own flag
            // is not read in this branch.
            for (int Count = 1; Count < VisiblePanelStack.Count; Count += 1)
            {
                bool _IsCoverStack = VisiblePanelStack[Count].IsCoverPanelStack;
                SetPanelDrawCallCovered(VisiblePanelStack[Count - 1], _IsCoverStack);
                IsAnyCoverStack = IsAnyCoverStack || _IsCoverStack;
            }

            SetZeroLessPanel_DrawCallCovered(IsAnyCoverStack);
            // The front panel and a visible capture panel are always passed as uncovered.
            SetPanelDrawCallCovered(VisiblePanelStack[VisiblePanelStack.Count - 1], false);
            if( null != EventCapturePanel.Me && EventCapturePanel.Me.visible )
            {
                SetPanelDrawCallCovered(EventCapturePanel.Me, false);
            }
        }
    }
    #endregion // [处理打开覆盖Panel隐藏实现]

    /// <summary>
    /// 显示noticedialog。
    /// </summary>
    public static void ShowMessageBox(string title, string message, NoticeDelegate onOk, NoticeDelegate onCancel = null)
    {
        // When no NoticeDialogPanel exists nothing is shown and neither callback runs.
        if (NoticeDialogPanel.Me)
        {
            NoticeDialogPanel.Me.ShowNoticeDialog(title, message, onOk, onCancel);
        }

    }

    /// <summary>
    /// Static, so every depth-adjusting panel animates and resets the same set of extra objects
    /// alongside its own UI.
    /// </summary>
    protected static List<GameObject> ExtPanelEffectObject = new List<GameObject>();
}
