/*
 * Plays timed visual feedback for equipment operations on a panel reached through a static
 * instance. Each public Show method opens the panel, starts effect objects through
 * UIControlUtil.PlaySpriteAnimationAndTweener, and schedules UtilGlobalTimer one-shot callbacks.
 * Those callbacks start follow-up effects and later switch each object off through its matching
 * Hide method. The eight effect objects are found by child name once in OnPanelAttach and switched
 * off there and on every OnEnable, so the panel reopens blank. Success results go through
 * PlayResultEffect, which rebuilds a row of sprites under the result object's ResultValueEffect
 * child.
 */
using System.Collections.Generic;
using UnityEngine;
public class OperateEquipEffectPanel : PanelBase
{
    /// <summary>
    /// Set by the constructor to the most recently constructed instance; callers reach the panel
    /// through this field.
    /// </summary>
    public static OperateEquipEffectPanel Me = null;

    /// <summary>
    /// Found by child name in OnPanelAttach. HideAllEffect calls SetActive on every one of these,
    /// so each child name must exist in the panel's hierarchy.
    /// </summary>
    private GameObject m_UpQualityEffectRoot = null;
    private GameObject m_UpQualityEffectBaoDian = null;
    private GameObject m_FailedTextEffectMiddle = null;
    private GameObject m_SucceedTextEffectMiddle = null;
    private GameObject m_SucceedTextEffectTopLeft = null;
    private GameObject m_FuMoSucceedEffect = null;
    private GameObject m_DaMoEffectRoot = null;
    private GameObject m_StrengthEffectRoot = null;

    public OperateEquipEffectPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        // Set before the base attach runs so these settings are already in place when it executes.
        this.IsNeedShowPanelEffect = false;
        this.IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        m_UpQualityEffectRoot = CoreUtility.findGameObject(this.gameObject, "UpQualityEffectRoot");
        m_UpQualityEffectBaoDian = CoreUtility.findGameObject(this.gameObject, "UpQualityEffectBaoDian");
        m_FailedTextEffectMiddle = CoreUtility.findGameObject(this.gameObject, "FailedTextEffectMiddle");
        m_SucceedTextEffectMiddle = CoreUtility.findGameObject(this.gameObject, "SucceedTextEffectMiddle");
        m_SucceedTextEffectTopLeft = CoreUtility.findGameObject(this.gameObject, "SucceedTextEffectTopLeft");
        m_FuMoSucceedEffect = CoreUtility.findGameObject(this.gameObject, "FuMoSucceedEffect");
        m_DaMoEffectRoot = CoreUtility.findGameObject(this.gameObject, "DaMoEffectRoot");
        m_StrengthEffectRoot = CoreUtility.findGameObject(this.gameObject, "StrengthEffectRoot");

        // Starts with every effect inactive; each Show method turns on only the objects it plays.
        this.HideAllEffect();
    }

    private void HideAllEffect()
    {
        m_UpQualityEffectRoot.SetActive(false);
        m_UpQualityEffectBaoDian.SetActive(false);
        m_FailedTextEffectMiddle.SetActive(false);
        m_SucceedTextEffectMiddle.SetActive(false);
        m_SucceedTextEffectTopLeft.SetActive(false);
        m_FuMoSucceedEffect.SetActive(false);
        m_DaMoEffectRoot.SetActive(false);
        m_StrengthEffectRoot.SetActive(false);
    }

    private void HideUpQualityEffectRoot()
    {
        m_UpQualityEffectRoot.SetActive(false);
    }

    private void HideUpQualityEffectBaoDian()
    {
        m_UpQualityEffectBaoDian.SetActive(false);
    }

    private void HideFailedTextEffectMiddle()
    {
        m_FailedTextEffectMiddle.SetActive(false);
    }

    private void HideSucceedTextEffectMiddle()
    {
        m_SucceedTextEffectMiddle.SetActive(false);
    }

    private void HideSucceedTextEffectTopLeft()
    {
        m_SucceedTextEffectTopLeft.SetActive(false);
    }

    private void HideFuMoSucceedEffect()
    {
        m_FuMoSucceedEffect.SetActive(false);
    }

    private void HideDaMoEffectRoot()
    {
        m_DaMoEffectRoot.SetActive(false);
    }

    private void HideStrengthEffectRoot()
    {
        m_StrengthEffectRoot.SetActive(false);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Clears any effect that was still active when the panel was last disabled.
        this.HideAllEffect();
    }

    /// <summary>
    /// Timeline from the call: the strength effect plays at 0 s and is hidden at 1.5 s. At 1.0 s
    /// the power text appears in the middle and is hidden 2.0 s later, at 3.0 s, so the two overlap
    /// between 1.0 s and 1.5 s.
    /// </summary>
    public void ShowStrengthSucceedEffect(uint powerDiff)
    {
        this.ShowPanel();
        // If ShowPanel leaves the panel without a GameObject, the panel is closed again and no
        // effect or timer is started.
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_StrengthEffectRoot);
        UtilGlobalTimer._AddOnceTimer(1.5f, HideStrengthEffectRoot, true);

        UtilGlobalTimer._AddOnceTimer(1.0f, () =>
        {
            PlayResultEffect(m_SucceedTextEffectMiddle, powerDiff, "text_zhanli_01");
            UtilGlobalTimer._AddOnceTimer(2.0f, HideSucceedTextEffectMiddle, true);
        }, false);
    }

    /// <summary>
    /// Same opening as the success case, but the failure text starts at 1.5 s, as the strength
    /// effect is hidden, and stays until 3.0 s.
    /// </summary>
    public void ShowStrengthFailedEffect()
    {
        this.ShowPanel();
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_StrengthEffectRoot);
        UtilGlobalTimer._AddOnceTimer(1.5f, HideStrengthEffectRoot, true);

        UtilGlobalTimer._AddOnceTimer(1.5f, () =>
        {
            UIControlUtil.PlaySpriteAnimationAndTweener(m_FailedTextEffectMiddle);
            UtilGlobalTimer._AddOnceTimer(1.5f, HideFailedTextEffectMiddle, true);
        }, false);
    }

    /// <summary>
    /// Three staggered stages: the quality effect runs from 0 to 1.0 s, UpQualityEffectBaoDian from
    /// 1.0 s to 2.0 s, and the top-left power text from 1.5 s to 3.5 s.
    /// </summary>
    public void ShowUpQualitySucceedEffect(uint powerDiff)
    {
        this.ShowPanel();
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_UpQualityEffectRoot);
        UtilGlobalTimer._AddOnceTimer(1.0f, HideUpQualityEffectRoot, true);

        UtilGlobalTimer._AddOnceTimer(1.0f, () =>
        {
            UIControlUtil.PlaySpriteAnimationAndTweener(m_UpQualityEffectBaoDian);
            UtilGlobalTimer._AddOnceTimer(1.0f, HideUpQualityEffectBaoDian, true);
        }, false);

        UtilGlobalTimer._AddOnceTimer(1.5f, () =>
        {
            PlayResultEffect(m_SucceedTextEffectTopLeft, powerDiff, "text_zhanli_01");
            UtilGlobalTimer._AddOnceTimer(2.0f, HideSucceedTextEffectTopLeft, true);
        }, false);
    }

    /// <summary>
    /// Plays only the quality effect for 1.0 s, with no result text and without calling ShowPanel
    /// first.
    /// </summary>
    public void ShowUpQualityFailedEffect()
    {
        UIControlUtil.PlaySpriteAnimationAndTweener(m_UpQualityEffectRoot);
        UtilGlobalTimer._AddOnceTimer(1.0f, HideUpQualityEffectRoot, true);
    }

    public void ShowDaMoSucceedEffect(uint powerDiff)
    {
        this.ShowPanel();
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_DaMoEffectRoot);
        UtilGlobalTimer._AddOnceTimer(1.5f, HideDaMoEffectRoot, true);

        // A zero power difference is shown as the failure text instead, because _PlayResultEffect
        // builds no sprites for 0. With powerDiff 120, the success text appears at 1.5 s and is
        // hidden at 4.0 s.
        if (powerDiff > 0)
        {
            UtilGlobalTimer._AddOnceTimer(1.5f, () =>
            {
                PlayResultEffect(m_SucceedTextEffectMiddle, powerDiff, "text_zhanli_01");
                UtilGlobalTimer._AddOnceTimer(2.5f, HideSucceedTextEffectMiddle, true);
            }, false);
        }
        else
        {
            UtilGlobalTimer._AddOnceTimer(1.5f, () =>
            {
                UIControlUtil.PlaySpriteAnimationAndTweener(m_FailedTextEffectMiddle);
                UtilGlobalTimer._AddOnceTimer(2.0f, HideFailedTextEffectMiddle, true);
            }, false);
        }
    }

    /// <summary>
    /// The failure text appears at 1.5 s, as the DaMo effect is hidden, and lasts 2.0 s.
    /// </summary>
    public void ShowDaMoFailedEffect()
    {
        this.ShowPanel();
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_DaMoEffectRoot);
        UtilGlobalTimer._AddOnceTimer(1.5f, HideDaMoEffectRoot, true);

        UtilGlobalTimer._AddOnceTimer(1.5f, () =>
        {
            UIControlUtil.PlaySpriteAnimationAndTweener(m_FailedTextEffectMiddle);
            UtilGlobalTimer._AddOnceTimer(2.0f, HideFailedTextEffectMiddle, true);
        }, false);
    }

    public void ShowFuMoSucceedEffect()
    {
        this.ShowPanel();
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_FuMoSucceedEffect);
        UtilGlobalTimer._AddOnceTimer(2.0f, HideFuMoSucceedEffect, true);
    }

    /// <summary>
    /// Reuses the shared middle failure text object that the strength and DaMo failure paths also
    /// play.
    /// </summary>
    public void ShowFuMoFailedEffect()
    {
        this.ShowPanel();
        if (null == this.gameObject)
        {
            this.ClosePanel();
            return;
        }

        UIControlUtil.PlaySpriteAnimationAndTweener(m_FailedTextEffectMiddle);
        UtilGlobalTimer._AddOnceTimer(2.0f, HideFailedTextEffectMiddle, true);
    }

    /// <summary>
    /// Rebuilds the number row under result from scratch. A zero diff or a missing atlas leaves the
    /// row empty. Sprites are added in this order: the text1 sprite, the number_honor_add sprite,
    /// then one number_honor_0 sprite per value in intList. Each is made pixel-perfect at depth 40.
    /// For example, a list value of 7 selects "number_honor_07".
    /// </summary>
    private void _PlayResultEffect(GameObject result, uint diff, string text1)
    {
        // Immediate destruction matters because the new sprites are added and the table
        // repositioned in the same frame. Deferred destruction would leave the old children in
        // place for that layout and stack them with the new ones.
        CoreUtility.DestroyAllChildrenImmediate(result);

        if (diff == 0)
        {
            return;
        }

        UIAtlas atlas = PanelManager.GetAtlas("CommonUI_3_Atlas");
        if (null == atlas)
        {
            return;
        }

        result.SetActive(true);
        List<uint> intList = ColorStringUtil.UintToNumList(diff);

        UISprite sprite = NGUITools.AddSprite(result, atlas, text1);
        if (sprite)
        {
            sprite.MakePixelPerfect();
            sprite.depth = 40;
        }

        sprite = NGUITools.AddSprite(result, atlas, "number_honor_add");
        if (sprite)
        {
            sprite.MakePixelPerfect();
            sprite.depth = 40;
        }

        foreach (uint value in intList)
        {
            int num = (int)value;
            sprite = NGUITools.AddSprite(result, atlas, "number_honor_0" + num);
            if (sprite)
            {
                sprite.MakePixelPerfect();
                sprite.depth = 40;
            }
        }

        // Lays out the freshly added sprites according to the table's settings on the result
        // object.
        UITable table = result.GetComponent<UITable>();
        table.Reposition();
    }

    /// <summary>
    /// Activates the root before filling its ResultValueEffect child, then starts the root's
    /// background animation. The root is activated and animated even when diff is 0; only the
    /// number row stays empty.
    /// </summary>
    private void PlayResultEffect(GameObject resultRoot, uint diff, string text1)
    {
        resultRoot.SetActive(true);

        // 展示战斗力提升
        GameObject resultValueEffect = CoreUtility.findGameObject(resultRoot, "ResultValueEffect");
        _PlayResultEffect(resultValueEffect, diff, text1);

        // 背景特效
        UIControlUtil.PlaySpriteAnimationAndTweener(resultRoot);
    }
}
