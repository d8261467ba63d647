/*
 * Plays a cutscene as a sequence of MovieInfo scenes, each a picture, a subtitle typed out one
 * character per timer tick, and a sound. StartMovie plays a group at once; AutoPlayGroup and
 * AutoPlayStartMovie poll every 0.1 s until all scene textures are loaded before showing the
 * panel. Each scene flows from StartScene to OnPlayerSound after MovieNextDelayTime, then
 * UpdateContent ticks until StartNextScene, which waits for the sound before advancing; OnMovieEnd
 * closes the panel and runs the end callback. Two texture objects alternate with alpha tweens so
 * one fades in as the other fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System;

public delegate void OnMovieEndCallback();      // 结束播放

/// <summary>
/// 影片播放面板
/// </summary>
public class MoviePanel : PanelBase
{
    /// <summary>
    /// Set by the constructor, so the most recently constructed instance is the one Create and
    /// other callers reach.
    /// </summary>
    public static MoviePanel Me;

    /// <summary>
    /// MovieNextDelayTime delays each scene's sound and subtitle after the picture changes;
    /// SoundTextDelayTime is how long a finished subtitle stays before the scene may advance.
    /// </summary>
    public const float MovieNextDelayTime = 1.0f;
    public const float SoundTextDelayTime = 1.0f;

    /// 播放面板
    private GameObject m_ParentObj;
    /// 播放图片1
    private GameObject m_Texture1Obj;
    /// 播放图片2
    private GameObject m_Texture2Obj;
    /// 字幕对象
    private UILabel m_ContentLabel;

    /// 当前播放信息列表
    private List<MovieInfo> m_MovieInfoList;
    /// 结束播放回调
    private OnMovieEndCallback m_MovieEndCallback;

    /// 字幕字符列表
    private char[] m_chars;
    /// 当前字幕索引
    private int m_CharIndex;
    /// 影片信息列表当前索引
    private int m_MovieIndex;
    /// 字幕播放结束时间
    private float m_ContentEndTime;
    /// 当前播放的声音
    private AudioSource m_CurClip;
    /// 当前播放声音名称
    private string m_CurSoundName = "";
    /// 声音开始播放时间
    private float m_SoundStartTime;
    /// 声音的播放时长
    private float m_SoundLastTime;
 
    public MoviePanel()
    {
        // Registering in the constructor is why Create can return MoviePanel.Me right after
        // building a panel with new.
        Me = this;
    }

    public static MoviePanel Create(Transform uiCamRoot)
    {
        // Only one panel is made; later calls return the existing instance even when uiCamRoot
        // differs.
        if (null != Me)
        {
            return Me;
        }

        // If the prefab or its instance is missing, no panel is constructed and Me stays null, so
        // callers must check the result.
        GameObject prefab = Resources.Load<GameObject>("MoviePanel");
        if (prefab)
        {
            GameObject _moviePanelObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (_moviePanelObject)
            {
                _moviePanelObject.transform.parent = uiCamRoot;
                _moviePanelObject.transform.localScale = Vector3.one;
                MoviePanel moviePanel = new MoviePanel();
                moviePanel.gameObject = _moviePanelObject;
            }
        }
        return MoviePanel.Me;
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPanelEffect = false;
        IsNeedAdjustPanelDepth = false;
        IsNeedShowPlayerCurrency = false;

        base.OnPanelAttach();

        m_ParentObj = CoreUtility.findGameObject(gameObject, "Parent");

        m_Texture1Obj = CoreUtility.findGameObject(gameObject, "Texture1");
        m_Texture2Obj = CoreUtility.findGameObject(gameObject, "Texture2");
        m_ContentLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "Content");
        _Init();
        // The picture area stays hidden until a movie starts; StartMovie and TimerCheckReadyPlay
        // turn it on.
        m_ParentObj.SetActive(false);
    }

    private void _Init()
    {
        UITexture tex1 = m_Texture1Obj.GetComponent<UITexture>();
        if (null != tex1)
        {
            // Both textures take the full window width and a 1024:576 height; a 1280-wide window
            // gives (int)(1280 * 576) / 1024 = 720.
            Vector2 vv = gameObject.GetComponentInParent<UIRoot>().GetComponent<UIPanel>().GetWindowSize();
            tex1.width = (int)vv.x;
            tex1.height = (int)(vv.x * 576) / 1024;
            tex1.SetDirty();
        }
        UITexture tex2 = m_Texture2Obj.GetComponent<UITexture>();
        if (null != tex2)
        {
            Vector2 vv = gameObject.GetComponentInParent<UIRoot>().GetComponent<UIPanel>().GetWindowSize();
            tex2.width = (int)vv.x;
            tex2.height = (int)(vv.x * 576) / 1024;
            tex2.SetDirty();
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Dropping the callback on disable means an OnMovieEnd reached after the panel was
        // disabled finds nothing to run.
        m_MovieEndCallback = null;
    }

    /// <summary>
    /// 开始播放过场动画
    /// </summary>
    public void StartMovie(uint groupid, OnMovieEndCallback callback)
    {
        ShowPanel();
        if (m_ParentObj)
        {
            m_ParentObj.SetActive(true);
        }
        m_MovieEndCallback = callback;

        m_MovieInfoList = RCD.MovieInfoList(groupid);
        // An empty group closes the panel and calls back at once, using the parameter rather than
        // the field, so callers still get their end notification.
        if (m_MovieInfoList.Count <= 0)
        {
            ClosePanel();
            if (null != callback)
            {
                callback();
            }
            return;
        }
        // The index must be 0 before StartScene, since ChangeTexture treats index 0 as the
        // first-scene setup.
        m_MovieIndex = 0;
        StartScene(m_MovieInfoList[0]);
    }

    /// <summary>
    /// 播放一段场景
    /// </summary>
    private void StartScene(MovieInfo info)
    {
        // 播放字幕
        m_chars = info.Content.ToCharArray();
        // The subtitle restarts empty; UpdateContent later reveals m_chars one character per tick.
        m_CharIndex = 0;
        m_ContentLabel.text = "";
        // 切换贴图
        ChangeTexture();
        // 关闭关闭字幕播放
        UtilGlobalTimer._RemoveTimer(UpdateContent);

        // 关闭声音
        if (null != m_CurClip)
        {
            // A sound still playing from the previous scene is stopped so scene sounds never
            // overlap.
            m_CurClip.Stop();
            m_CurClip = null;
            m_CurSoundName = "";
        }
        m_CurClip = null;
        m_CurSoundName = info.Sound;

        // Only the sound name is kept for now; removing any pending OnPlayerSound before adding it
        // keeps at most one waiting.
        UtilGlobalTimer._RemoveTimer(OnPlayerSound);
        UtilGlobalTimer._AddOnceTimer(MoviePanel.MovieNextDelayTime, OnPlayerSound);
    }

    /// <summary>
    /// 声音定时器
    /// </summary>
    private void OnPlayerSound()
    {
        m_CurClip = null;
        TSingleton<SoundClipStore>.Me.RequestClip(m_CurSoundName, _OnUISoundResourceLoaded);
        // Subtitle ticks start as the sound is requested; m_CurClip stays null until the clip
        // arrives, so StartNextScene never waits on a clip that has not loaded.
        UtilGlobalTimer._AddTimer(0.1f, UpdateContent);
    }

    /// <summary>
    /// 声音加载成功
    /// </summary>
    void _OnUISoundResourceLoaded(AudioClip clip, System.Object userData)
    {
        if (null == clip)
        {
            // A missing clip leaves m_CurClip null, so the scene advances on subtitle timing
            // alone.
            return;
        }
        m_SoundLastTime = clip.length;
        // Start time and length let StartNextScene tell whether the sound is still playing; real
        // time is used, so Time.timeScale has no effect.
        m_SoundStartTime = Time.realtimeSinceStartup;
        m_CurClip = NGUITools.PlaySound(clip, 1f, 1f);
    }

    /// <summary>
    /// 开始下一个播放场景
    /// </summary>
    private void StartNextScene()
    {
        // Example: a 4.5 s clip started at t = 10 blocks advancing until t = 14.5; UpdateContent
        // keeps calling in, so the scene moves on at the first tick after that.
        if (null != m_CurClip)
        {
            // 如果还没解释完成，则不做任何事情
            if (Time.realtimeSinceStartup - m_SoundStartTime < m_SoundLastTime)
            {
                return;
            }
        }

        // Past the last scene the movie ends; otherwise the next scene starts.
        m_MovieIndex++;
        if (m_MovieIndex >= m_MovieInfoList.Count)
        {
            OnMovieEnd();
            return;
        }
        StartScene(m_MovieInfoList[m_MovieIndex]);
    }

    /// <summary>
    /// 切换贴图的时候需要切换动画
    /// </summary>
    private void ChangeTexture()
    {
        NGUIX_UITextureHolder holder1 = m_Texture1Obj.GetComponent<NGUIX_UITextureHolder>();
        NGUIX_UITextureHolder holder2 = m_Texture2Obj.GetComponent<NGUIX_UITextureHolder>();
        TweenAlpha tweenAlpha;
        if (m_MovieIndex == 0)
        {
            // The first scene shows texture 1 at its target alpha and preloads the next picture,
            // or none, into texture 2 at its start alpha, ready to fade in.
            holder1.ChangeTexture(m_MovieInfoList[m_MovieIndex].Texture);
            tweenAlpha = m_Texture1Obj.GetComponent<TweenAlpha>();
            tweenAlpha.value = tweenAlpha.to;

            if (m_MovieIndex + 1 < m_MovieInfoList.Count)
            {
                holder2.ChangeTexture(m_MovieInfoList[m_MovieIndex + 1].Texture);
            }
            else
            {
                holder2.ChangeTexture("");
            }
            tweenAlpha = m_Texture2Obj.GetComponent<TweenAlpha>();
            tweenAlpha.value = tweenAlpha.from;
        }
        else
        {
            TweenAlpha tween;
            // Later scenes alternate: even indexes fade texture 2 out while texture 1 takes the
            // new picture and fades in, odd indexes the reverse, so scene 1 fades to texture 2 and
            // scene 2 back to texture 1.
            if (m_MovieIndex % 2 == 0)
            {
                tween = m_Texture2Obj.GetComponent<TweenAlpha>();
                tween.Play(false);

                holder1.ChangeTexture(m_MovieInfoList[m_MovieIndex].Texture);
                tween = m_Texture1Obj.GetComponent<TweenAlpha>();
                tween.Play(true);
            }
            else
            {
                tween = m_Texture1Obj.GetComponent<TweenAlpha>();
                tween.Play(false);

                holder2.ChangeTexture(m_MovieInfoList[m_MovieIndex].Texture);
                tween = m_Texture2Obj.GetComponent<TweenAlpha>();
                tween.Play(true);
            }
        }
    }

    /// <summary>
    /// 结束播放
    /// </summary>
    private void OnMovieEnd()
    {
        OnMovieEndCallback callback = m_MovieEndCallback; // OnDisable clears it
        ClosePanel();
        if (null != callback)
        {
            callback();
        }
        UtilGlobalTimer._RemoveTimer(UpdateContent);
    }

    /// <summary>
    /// 不断刷新字幕
    /// </summary>
    private void UpdateContent()
    {
        if (m_CharIndex >= m_chars.Length)
        {
            // Once the whole subtitle is shown, advancing waits until more than SoundTextDelayTime
            // has passed since it finished; for 20 characters at 0.1 s that is about 2 s of typing
            // plus at least 1 s more, and StartNextScene may still wait for the sound.
            if (Time.realtimeSinceStartup - m_ContentEndTime > MoviePanel.SoundTextDelayTime)
            {
                StartNextScene();
            }
        }
        else
        {
            m_CharIndex++;
            if (m_CharIndex == m_chars.Length)
            {
                // The end time is recorded only on the tick that completes the text, so the delay
                // counts from that moment.
                m_ContentEndTime = Time.realtimeSinceStartup;
                m_ContentLabel.text = new string(m_chars, 0, m_CharIndex);
            }
            else
            {
                m_ContentLabel.text = new string(m_chars, 0, m_CharIndex);
            }
        }
    }

    private void OnPanelMaskClick()
    {
        // Skipping stops the sound and cancels a pending OnPlayerSound; with m_CurClip null,
        // StartNextScene advances at once instead of waiting.
        if (null != m_CurClip)
        {
            m_CurClip.Stop();
            m_CurClip = null;
            m_CurSoundName = "";
        }
        UtilGlobalTimer._RemoveTimer(OnPlayerSound);
        StartNextScene();
    }

    /// <summary>
    /// 自动播放后台下载好的动画
    /// </summary>
    /// <param name="groupid"></param>
    public void AutoPlayGroup(uint groupid)
    {
        // Unlike StartMovie, no panel is shown and no end callback is set here;
        // TimerCheckReadyPlay shows the panel once every scene texture is loaded.
        m_MovieInfoList = RCD.MovieInfoList(groupid);
        if (m_MovieInfoList.Count <= 0)
        {
            ClosePanel();
            return;
        }
        UtilGlobalTimer._AddTimer(0.1f, TimerCheckReadyPlay, true);
    }

    private void TimerCheckReadyPlay()
    {
        foreach (MovieInfo info in m_MovieInfoList)
        {
            // A texture not yet requested or not yet loaded returns early, so this check repeats
            // each tick until every texture is ready.
            SingleTextureStore.TextureState tstate = TSingleton<SingleTextureStore>.Me.GetTexture(info.Texture);
            if (null == tstate)
                return;
            if (false == tstate.loaded)
                return;
        }
        UtilGlobalTimer._RemoveTimer(TimerCheckReadyPlay);
        if (m_MovieInfoList.Count <= 0)
        {
            return;
        }
        //播放电影
        ShowPanel();
        if (m_ParentObj)
        {
            m_ParentObj.SetActive(true);
        }
        m_MovieIndex = 0;
        StartScene(m_MovieInfoList[0]);
    }

    public void AutoPlayStartMovie()
    {
        // The coroutine is run by BackgroundWorker.Me, not by this panel.
        BackgroundWorker.Me.StartCoroutine(DoLoadStartMovieInfoAndPlay());
    }

    IEnumerator DoLoadStartMovieInfoAndPlay()
    {
        WWW w = new WWW(ResManager.WWW_Path("data/start_movie_info.json"));
        yield return w;
        string text = w.text;
        // An empty download, unparsable JSON or an empty list plays nothing and leaves the current
        // scene list as it was.
        if (!string.IsNullOrEmpty(text))
        {
            object o1 = MiniJSON.Json.Deserialize(text);
            if (o1 != null)
            {
                JsonObject jsonObject = new JsonObject(o1);
                List<MovieInfo> movieInfoList = new List<MovieInfo>();
                jsonObject.GetListField<MovieInfo>("", movieInfoList);
                if (movieInfoList.Count > 0)
                {
                    // 提前预加载图片资源
                    foreach (MovieInfo info in movieInfoList)
                    {
                        // Textures and sounds are requested up front; TimerCheckReadyPlay then
                        // waits only on the textures, not on the sounds.
                        TSingleton<SingleTextureStore>.Me.RequestTexture(info.Texture);
                        TSingleton<SoundClipStore>.Me.RequestClip(info.Sound);
                    }

                    m_MovieInfoList = movieInfoList;

                    //播放电影
                    UtilGlobalTimer._AddTimer(0.1f, TimerCheckReadyPlay, true);
                }
            }
        }
        yield break;
    }

    private void TestMovie()
    {
        StartMovie(1, null);
    }
}
