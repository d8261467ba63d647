/*
 * Extends the head component for the main player with rage and dragon soul transformation display.
 * OnInit connects Rage, MaxRage and DragsoulTransId and calls each handler once. A nonzero
 * DragsoulTransId records the start time, switches the rage sprite and schedules a half-second
 * timer that switches the bar to the dragon soul view; zero clears both. Rage refreshes are
 * suppressed while a transformation is running.
 */
using UnityEngine;
using Obj = UtilPropertyObject;
using Network;

// 主角的显示头顶血量
public class MainPlayerHpComponent : EntityHeadComponent
{
    public float DragsoulTransBeginTime
    {
        get { return m_DragsoulTransBeginTime; }
    }

    public override void OnInit()
    {
        base.OnInit();
        // Reset after base.OnInit so a previous transformation start does not suppress the initial
        // rage refreshes below.
        m_DragsoulTransBeginTime = -1f;

        ConnectProperty("Rage", new UtilPropertyOnValueChanged(OnMainPlayerRageChanged));
        ConnectProperty("MaxRage", new UtilPropertyOnValueChanged(OnMainPlayerRageChanged));
        ConnectProperty("DragsoulTransId", new UtilPropertyOnValueChanged(OnDragonSoulTranslateIdChanged));

        OnMainPlayerRageChanged("Rage", null, GetPropertyValue("Rage"));
        OnMainPlayerRageChanged("MaxRage", null, GetPropertyValue("MaxRage"));

        OnDragonSoulTranslateIdChanged("DragsoulTransId", 0, GetPropertyValue("DragsoulTransId"));
    }

    public override void OnShutDown()
    {
        base.OnShutDown();

        // 清除变身计时器（通常变身计时器会在计时结束后自动清除，但当主角死亡时
        // 计时器还未到时间，因此需要强制清除）
        if (TSingletonX<UtilGlobalTimer>.Me != null)
        {
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(TimerDragsoulTranslate);
        }
    }

	
	
    private void OnMainPlayerRageChanged(string PropertyID, object oldValue, object newValue)//怒气改变时调用
    {
        // A positive begin time means a transformation is active, so the rage display is left
        // alone.
        if(m_DragsoulTransBeginTime > 0)
        {
            return;
        }

        if(MainPlayerHpPanel.Me)
        {
            MainPlayerHpPanel.Me.SetMainPlayerRage();
        }
    }

    private void OnDragonSoulTranslateIdChanged(string PropertyID, object oldValue, object newValue)
    {
        // Null counts as 0, meaning no transformation.
        uint curValue = (uint)(newValue == null ? 0 : (uint)newValue);
        if (curValue != 0)
        {
            //开始进行变身
            m_DragsoulTransBeginTime = Time.realtimeSinceStartup;
            TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.5f, TimerDragsoulTranslate, false);//半秒后变化血条
        }
        else
        {
            m_DragsoulTransBeginTime = -1;
            UtilGlobalTimer._RemoveTimer(TimerDragsoulTranslate);
        }

        // 更新变身气槽资源
        if (MainPlayerHpPanel.Me)
        {
            // Passes whether a transformation is active, so the sprite follows the same nonzero
            // test as the timer.
            MainPlayerHpPanel.Me.ChangeRageSprite(0 != curValue);
        }
    }

    private void TimerDragsoulTranslate()
    {
        if (MainPlayerHpPanel.Me)
        {
            MainPlayerHpPanel.Me.SetMainPlayerDragonsoul();
        }
    }


    #region member

    private float m_DragsoulTransBeginTime = -1;

    #endregion
}
