/*
 * Boss health bar sub-panel. Awake stores the instance in the static Me and finds the slider and
 * name label, and OnDestroy clears Me. UpdateBossHp shows the bar and sets its fill and name from
 * the head component.
 */
using UnityEngine;
/// <summary>
/// @brief:战斗界面BOSS血条子界面
/// @ingroup:UIFighter
/// </summary>
public class FightingSubPanel_BossHP : SubPanelBase
{
    #region Attribute

    public static FightingSubPanel_BossHP Me;

    private UILabel m_BossName;
    private UISlider m_BossHpSlider;
    #endregion

    #region Method

    public override void Awake()
    {
        Me = this;
        base.Awake();
        m_BossHpSlider = this.gameObject.GetComponent<UISlider>();
        m_BossName = CoreUtility.findGameObjectComponent<UILabel>(this.gameObject, "BossName");
    }

    public override void OnDestroy()
    {
        Me = null;
        base.OnDestroy();
    }
    #endregion

    #region Event

    public void UpdateBossHp(EntityHeadComponent compHead)
    {
        this.gameObject.SetActive(true);
        float hp = 0;
        // A zero max HP leaves the fill at 0 rather than dividing by zero; 250 of 1000 gives 0.25.
        if (compHead.m_MaxHp != 0)
            hp = (float)compHead.m_HPHolder / (float)compHead.m_MaxHp;
        m_BossHpSlider.value = hp;
        if (null != m_BossHpSlider.foregroundWidget && m_BossHpSlider.foregroundWidget as UISprite != null)
        {
            (m_BossHpSlider.foregroundWidget as UISprite).rightType = hp >= 1.0 ? UIBasicSprite.AdvancedType.Sliced : UIBasicSprite.AdvancedType.Invisible;
        }
        m_BossName.text = compHead.GetValueT("EntityName", "");
    }
    #endregion
}
