/*
 * Replaces the clip at a zero-based position in an Animation's enumeration order, or looks up the
 * state at that position, by walking the states and counting.
 */
using UnityEngine;

public class NgAnimation
{
    public static AnimationClip SetAnimation(Animation tarAnimation, int tarIndex, AnimationClip srcClip)
    {
        int nCount = 0;
        // Holds the clips after tarIndex so they can be re-added behind srcClip and keep their
        // order; unfilled slots stay null and are skipped.
        AnimationClip[] saveClip = new AnimationClip[tarAnimation.GetClipCount() - tarIndex + 1];

        AnimationClip removeClip = null;
        foreach (AnimationState animState in tarAnimation)
        {
            if (tarIndex == nCount)
                removeClip = animState.clip;

            if (tarIndex < nCount)
            {
                saveClip[nCount - tarIndex - 1] = animState.clip;
            }
            nCount++;
        }

        if (removeClip != null)
            tarAnimation.RemoveClip(removeClip);
        for (int i = 0; i < saveClip.Length; i++)
        {
            if (saveClip[i] != null)
                tarAnimation.RemoveClip(saveClip[i]);
        }

        // With tarIndex at or past the clip count, nothing was removed and srcClip is simply
        // appended.
        tarAnimation.AddClip(srcClip, srcClip.name);

        for (int i = 0; i < saveClip.Length; i++)
        {
            if (saveClip[i] != null)
                tarAnimation.AddClip(saveClip[i], saveClip[i].name);
        }

        return srcClip;
    }

    public static AnimationState GetAnimationByIndex(Animation anim, int nIndex)
    {
        int nCount = 0;
        foreach (AnimationState animState in anim)
        {
            if (nCount == nIndex)
                return animState;
            nCount++;
        }

        // Reached when nIndex is negative or not below the state count.
        return null;
    }
}
