/*
 * Plays the main player's feedback effects and sounds. OnInit loads the level-up effect resource
 * and listens for the global level-up event and the entity state event. A level-up shows the level
 * panel effect, triggers the effect on EntityEffectComponent and plays sound entry 26. It then
 * blocks further level-up effects for 5 seconds through CanShowLevelUpEffect and a one-shot timer.
 * Changes to state index 1 play sound entries: 38 or 39 by sex when the state becomes true for the
 * main player, and 25 when it becomes false.
 */
using System.Collections.Generic;
using UnityEngine;

// 用于添加主角的实体特效，比如升级特效等
public class MainPlayerLogicEffectComponent : EntityLogicEffectComponent
{
    public override void OnInit ()
    {
        
        // Cleared and refilled so a repeated init does not duplicate the effect name.
        MainPlayerLevelUpEffect.Clear();
        MainPlayerLevelUpEffect.Add("PlayerLevelUpEffect");
        EffectResourceDatabase.Me.RequestResourceList(MainPlayerLevelUpEffect, 1.0f, false);

		Awake();

        // 注册事件
        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnMainPlayerLevelUp, OnMainPlayerLevelUp);
        RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);
    }

    public override void OnShutDown()
    {
        m_CurrTarget = 0;
        CanShowLevelUpEffect = true;

        GameObject.Destroy(m_MainPlayerFightFindTargetEffect);
        m_MainPlayerFightFindTargetEffect = null;
        //主角升级
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnMainPlayerLevelUp, new UtilEventHandler(OnMainPlayerLevelUp));
    }

    //升级
    private void OnMainPlayerLevelUp(object arg)
    {
        if(!CanShowLevelUpEffect)
        {
            return;
        }

        // The argument must be an UpdateLevelExpDataClientCmd; null is ignored.
        if (arg == null)
            return;
        UpdateLevelExpDataClientCmd data = (UpdateLevelExpDataClientCmd)arg;        
        if (LeveUpPanel.Me != null)
            LeveUpPanel.Me.ShowLevelChangeEffect(data);
        
        EntityEffectComponent effectComponent = GetComponent<EntityEffectComponent>();
        EffectOptionParameter optionParam = new EffectOptionParameter();
        effectComponent.TriggerEffect(MainPlayerLevelUpEffect, optionParam);

		SoundClipEntry config = RCD.SoundClipEntry(26);
		string name = (config != null) ? config.Name : "";
		SoundUtil.PlaySound(name);
    
        // Throttle: a second level-up within 5 seconds shows nothing, including the panel and the
        // sound.
        CanShowLevelUpEffect = false;
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(5f, LevelUpEffectEnd);
    }

    private void LevelUpEffectEnd()
    {
        CanShowLevelUpEffect = true;
    }

    private void OnEntityStateChanged(object arg)
    {
 		EntityStateChangedInfo info = (EntityStateChangedInfo)arg;
		if (1 == info.entityStateIndex)
		{
			if (info.newState)
            {
                if (IsMainPlayer)
                {
                    // Sex_Num is the fallback when Sex is unset; in that case neither clip plays.
                    Sex sex = GetValueT<Sex>("Sex", Sex.Sex_Num);
                    if (sex == Sex.Sex_Male)
                    {
                        SoundClipEntry config = RCD.SoundClipEntry(38);
                        string dead = (config != null) ? config.Name : "";
                        SoundUtil.PlaySound(dead);
                        return;
                    }
                    else if (sex == Sex.Sex_Female)
                    {
                        SoundClipEntry config = RCD.SoundClipEntry(39);
                        string dead = (config != null) ? config.Name : "";
                        SoundUtil.PlaySound(dead);
                        return;
                    }
                }
                
			}
			else
			{
                // Plays for any entity holding this component, not only the main player.
                SoundClipEntry config = RCD.SoundClipEntry(25);
                string live = (config != null) ? config.Name : "";
                SoundUtil.PlaySound(live);
			}
		}
    }

	#region member
    /// <summary>
    /// Holds the single effect name requested in OnInit and passed to TriggerEffect.
    /// </summary>
    private List<string> MainPlayerLevelUpEffect = new List<string>();
    private string MainPlayerFightFindTarget = "PlayerFightFindTarget";
    public const float MinLevelUpEffectTime = 5.0f;
    private bool CanShowLevelUpEffect = true;
    private GameObject m_MainPlayerFightFindTargetEffect;
    private ulong m_CurrTarget = 0;
	#endregion
}
