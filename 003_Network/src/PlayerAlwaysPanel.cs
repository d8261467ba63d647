/*
 * Runs the in-play HUD: the constructor listens for RunHandler_Enter to show the panel, and on
 * attach the panel finds the damage text and subscribes to ShowDamageDisplayInfo only when
 * "DamagePanel" exists, adds JoyStickPositionControl to the joystick and caches the
 * "EffectCritical" template object. Each damage event spawns a floating number at the entity's
 * position. When its effect id is CRITICAL, the TweenScale components on the template are copied
 * onto that number, given the template's timing and curve, and played forward.
 */
using System;
using UnityEngine;

class PlayerAlwaysPanel : PanelBase
{
    public static PlayerAlwaysPanel Me;

    AirtFontText m_DamageText;

    public PlayerAlwaysPanel()
    {
        Me = this;

        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandler_Enter); 
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        GameObject objTemp = CoreUtility.findGameObject(gameObject, "DamagePanel");
        if ( null != objTemp ) {
            m_DamageText    = objTemp.GetComponent<AirtFontText>();
            // Subscribing here rather than in the constructor means damage events are only handled
            // once a damage text component could be looked up.
            TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.ShowDamageDisplayInfo, OnShowDamageDisplayInfo);
        }
		GameObject joyStick = CoreUtility.findGameObject(gameObject,"JoyStick");
		if(joyStick){
			joyStick.AddComponent<JoyStickPositionControl>();
		}

        m_EffectCriticalObj = CoreUtility.findGameObject(gameObject, "EffectCritical");
    }

    //====================================
    void OnRunHandler_Enter(object arg)
    {
        ShowPanel();
    }

    //====================================
    public override void OnEnable()
    {
        base.OnEnable();
		// The joystick background is hidden again every time the panel is enabled.
		CoreUtility.findGameObject(gameObject,"JoyStickBackground").SetActive(false);
    }
 
    //====================================
    void OnShowDamageDisplayInfo(object arg)
    {
        if ( null == m_DamageText ) return ;
        // The argument must be a DamageDisplayInfo; the cast below throws for any other type.
        if ( arg == null ) return ;
        if ( null == gameObject ) {
            return ;
        }
        DamageDisplayInfo info = (DamageDisplayInfo)arg;
        GameObject newFontObj = m_DamageText.Add(info.entityTrans.position, info.val, info.info, info.stayTime);
        AppendFontEffect( newFontObj, info.effectid );
    }

    //====================================
    GameObject m_EffectCriticalObj;
    private void AppendFontEffect(GameObject obj, ushort id )
    {
        if ( null == obj ) return ;

        // 解决第一帧没有
        UITweener[] tweeners = obj.GetComponents<UITweener>();
        // Each existing tweener is sampled at factor 0 before being destroyed, leaving the object
        // in that tweener's start state, so only the tweeners added below animate it.
        foreach( UITweener tweener in tweeners ) {
            tweener.Sample(0f, false);
            NGUITools.DestroyImmediate(tweener);
        }

        UITweener[] tweenerList = null;
        // Only CRITICAL has an effect; every other id leaves tweenerList null, so the number gets
        // no extra tweens.
        switch ( (DAMAGE_FONT_EFFECT)id ) {
		    case DAMAGE_FONT_EFFECT.CRITICAL:
			    tweenerList	= (UITweener[])m_EffectCriticalObj.GetComponents<UITweener>();
			    break;
		    default:
			    break;
        }
		
        if ( null != tweenerList ) {
            for ( int i=0, cnt=tweenerList.Length; i<cnt ; ++i ) {
                // Copies come back null for anything but TweenScale, and those entries are
                // skipped.
                UITweener newObj = CopyTweenerToGameObject(obj, tweenerList[i]);
                if ( null != newObj ) {
                    newObj.style                = tweenerList[i].style;
                    newObj.duration             = tweenerList[i].duration;
                    newObj.delay                = tweenerList[i].delay;
                    newObj.tweenGroup           = tweenerList[i].tweenGroup;
                    newObj.ignoreTimeScale      = tweenerList[i].ignoreTimeScale;
                    // Building a new curve from the keys keeps the copy from sharing the
                    // template's curve object.
                    newObj.animationCurve       = new AnimationCurve(tweenerList[i].animationCurve.keys);
                    newObj.PlayForward();
                }
            }
        }
    }

    //====================================
    private UITweener CopyTweenerToGameObject(GameObject obj, UITweener tweener)
    {
        if ( null == obj || null == tweener ) {
            return null;
        }
        // Only TweenScale is copied; the copy is added disabled so it does not run before the
        // caller sets its timing and calls PlayForward.
        TweenScale newTweener = null;
        Type type = tweener.GetType();
        if ( type == typeof(TweenScale) ) {
            TweenScale scaleTweener = tweener as TweenScale;
            newTweener = obj.AddComponent<TweenScale>();
            newTweener.enabled = false;
            newTweener.from    = scaleTweener.from;
            newTweener.to      = scaleTweener.to;
        }
        return newTweener;
    }
}
