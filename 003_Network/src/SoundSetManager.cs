/*
 * Keeps the background music and sound effect on/off switches, stored in PlayerPrefs as 0 or 1
 * under two keys, and applies them to the audio systems. On Awake it publishes itself as the
 * static instance and reads both keys. If either key is missing, it falls back to the game's
 * defaults from record data. It also listens for the record-data-loaded event so those defaults
 * can be written once that data arrives. Setting either property immediately starts or stops the
 * matching audio.
 */
using UnityEngine;

/// <summary>
/// 声音开关设置
/// </summary>
public class SoundSetManager : MonoBehaviour
{
    public static SoundSetManager Me = null;

    private void Awake()
    {
        Me = this;
        // The handler is registered before the fallback call, so if RCD.GameSet() returns null
        // here, nothing is written and the event gives it another chance.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnStatic_Record_DataLoaded, new UtilEventHandler(this.OnStatic_Record_DataLoaded));

        int iFlag1 = PlayerPrefs.GetInt(BackMusicOpen, -1);
        int iFlag2 = PlayerPrefs.GetInt(SoundEffectOpen, -1);
        // A value of -1 means the key is absent, and either key being absent triggers the default
        // path; otherwise any nonzero stored value means on.
        if (-1 == iFlag1 || -1 == iFlag2)
        {
            this.OnStatic_Record_DataLoaded(null);
        }
        else
        {
            this.IsBackMusic = (0 == iFlag1) ? false : true;
            this.IsSoundEffect = (0 == iFlag2) ? false : true;
        }
    }

    private void OnDestroy()
    {
        Me = null;
    }

    public void OnStatic_Record_DataLoaded(object arg)
    {
        // Only the music key is checked, so defaults are applied only while that key is unset;
        // both keys are then written together.
        int iFlag1 = PlayerPrefs.GetInt(BackMusicOpen, -1);
        if (-1 == iFlag1)
        {
            GameSet gameSet = RCD.GameSet();
            if (null != gameSet)
            {
                // Any nonzero default counts as on; e.g. DefaultBackMusic 2 is stored as 1.
                int iBackMusicFlag = (0 == gameSet.DefaultBackMusic) ? 0 : 1;
                int iSoundEffectFlag = (0 == gameSet.DefaultSoundEffect) ? 0 : 1;
                PlayerPrefs.SetInt(BackMusicOpen, iBackMusicFlag);
                PlayerPrefs.SetInt(SoundEffectOpen, iSoundEffectFlag);
                this.IsBackMusic = (0 == iBackMusicFlag) ? false : true;
                this.IsSoundEffect = (0 == iSoundEffectFlag) ? false : true;
            }
        }
    }

    public bool IsBackMusic
    {
        get {  return this.m_IsBackMusic; }
        set 
        {
            if (value != this.m_IsBackMusic)
            {
                this.m_IsBackMusic = value;
            }

            // The audio is started or stopped on every assignment, even when the value is
            // unchanged, so assigning the current value re-applies it.
            if (this.m_IsBackMusic)
            {
                this.PlayerBackMusic();
            }
            else
            {
                this.StopBackMusic();
            }
        }
    }

    public bool IsSoundEffect
    {
        get { return this.m_IsSoundEffect; }
        set
        {
            if (value != this.m_IsSoundEffect)
            {
                this.m_IsSoundEffect = value;
            }

            if (this.m_IsSoundEffect)
            {
                this.PlayerSoundEffect();
            }
            else
            {
                this.StopSoundEffect();
            }
        }
    }

    private void StopBackMusic()
    {
        if (null != TSingleton<RepeatSoundManager>.Me)
        {
            TSingleton<RepeatSoundManager>.Me.StopSound(LoopSoundType.BossBattleMusic, true /* bTweenOut */);
            TSingleton<RepeatSoundManager>.Me.StopSound(LoopSoundType.SceneBackgrounMusic, true /* bTweenOut */);
        }
    }

    private void PlayerBackMusic()
    {
        if (null == HandlerManager.Me)
        {
            return;
        }

        // On the login screen a fixed login clip plays. Elsewhere the clip comes from the current
        // map's data, and nothing plays if the player component, the map data or its sound name is
        // missing.
        if (HandlerType.LoginHandler == HandlerManager.CurrentHandlerType)
        {
            RepeatSoundManager.LoopSoundRequestInfo info = new RepeatSoundManager.LoopSoundRequestInfo();
            info.clipName = "LoginBackSound";
            info.soundType = LoopSoundType.SceneBackgrounMusic;
            info.volume = 1.0f;
            info.FadeIn = true;
            TSingleton<RepeatSoundManager>.Me.PlaySound(info);
        }
        else
        {
            MainPlayerBaseComponent mainPlayCpt = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainPlayCpt)
            {
                return;
            }
            // MapID falls back to 0 when the player has no such value.
            uint uiMapID = mainPlayCpt.GetValueT<uint>("MapID", 0);

            MapData mapData = RCD.MapData(uiMapID);
            if (null != mapData)
            {
                if (!string.IsNullOrEmpty(mapData.SenceSound))
                {
                    RepeatSoundManager.LoopSoundRequestInfo info = new RepeatSoundManager.LoopSoundRequestInfo();
                    info.clipName = mapData.SenceSound;
                    info.soundType = LoopSoundType.SceneBackgrounMusic;
                    info.volume = 1.0f;
                    info.FadeIn = true;
                    TSingleton<RepeatSoundManager>.Me.PlaySound(info);
                }
            }
        }
    }

    private void StopSoundEffect()
    {
        // Effects are silenced by scaling their volume to zero rather than by stopping clips, and
        // restored by scaling back to 1.
        NGUIX_UIPlaySound.VolumeScale = 0.0f;
        SDAudioClipLoader.VolumeScale = 0.0f;
    }

    private void PlayerSoundEffect()
    {
        NGUIX_UIPlaySound.VolumeScale = 1.0f;
        SDAudioClipLoader.VolumeScale = 1.0f;
    }

    public const string BackMusicOpen = "BackMusicOpen";

    public const string SoundEffectOpen = "SoundEffectOpen";

    /// <summary>
    /// Both start as true, so the getters report on until a stored or default value is applied.
    /// </summary>
    private bool m_IsBackMusic = true;

    private bool m_IsSoundEffect = true;
}
