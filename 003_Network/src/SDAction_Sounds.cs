/*
 * Timeline action that plays a sound on start and undoes its side effects on shutdown. Start may
 * mute the scene background music, then either starts a looping opera track through
 * RepeatSoundManager or fires a one-shot through SoundUtil. Shutdown stops that loop by name and
 * re-enables the background music.
 */
using UnityEngine;
using UniLua;

public class SD_Action_SoundBase : SD_Action
{
    public override UnityEngine.Color _editor_icon_color
    {
        get
        {
            return Color.grey;
        }
    }
}

public class SD_Action_PlaySound : SD_Action_SoundBase
{
    public override void start()
    {
        base.start();

        // An empty name makes both start and shutdown return early, so the background music is
        // never touched and shutdown must see the same name start used.
        if (string.IsNullOrEmpty(m_Mp3Name))
            return;

        if (m_StopBackgroundMusic)
            RepeatSoundManager.Me.EnableSound(LoopSoundType.SceneBackgrounMusic, false);

        if (m_LoopPlay)
        {
            RepeatSoundManager.LoopSoundRequestInfo sound = new RepeatSoundManager.LoopSoundRequestInfo();
            sound.clipName = m_Mp3Name;
            sound.soundType = LoopSoundType.OperaLoopMusic;
            sound.volume = m_Volume;
            sound.FadeIn = true;
            sound.sourcePoint = Vector3.zero;
            RepeatSoundManager.Me.PlaySound(sound);
        }
        else
        {
            SoundUtil.PlaySound(m_Mp3Name);
        }
    }

    public override void shutdown()
    {
        base.shutdown();
        if (string.IsNullOrEmpty(m_Mp3Name))
            return ;
        
        if (m_LoopPlay)
            RepeatSoundManager.Me.StopSound(LoopSoundType.OperaLoopMusic, m_Mp3Name, true);

        if (m_StopBackgroundMusic)
            RepeatSoundManager.Me.EnableSound(LoopSoundType.SceneBackgrounMusic, true);
    }

    public string m_Mp3Name = "";
    public float m_Volume = 1.0f;
    public bool m_LoopPlay = false;
    public bool m_StopBackgroundMusic = false;
}
