/*
 * Shows a boss warning for three seconds, with a sound and a tween, whenever the global
 * boss-will-birth event fires.
 */
using UnityEngine;

public class BossBirthWarningPanel : PanelBase
{
    public static BossBirthWarningPanel Me = null;

    public BossBirthWarningPanel()
    {
        Me = this;
        // Registered in the constructor, so the warning can appear before the panel has ever been
        // shown.
        UtilGlobalEvent._RegisterEvent((int)GlobalEvent.OnBossWillBirth, OnBossWillBirth);
    }

    protected override void OnPanelAttach()
    {
        IsNeedShowPanelEffect = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
    }

    private void OnBossWillBirth(object arg)
    {
        ShowPanel();
        SoundClipEntry clipEntry = RCD.SoundClipEntry(40);
        // A missing sound entry plays an empty clip name.
        string clipName = clipEntry != null ? clipEntry.Name : "";
        SoundUtil.PlaySound(clipName);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each enable schedules its own close three seconds later.
        UtilGlobalTimer._AddOnceTimer(3f, ClosePanel);
        CoreUtility.findGameObjectComponent<UIPlayTween>(gameObject, "CenterObjects").Play(true);
    }
}
