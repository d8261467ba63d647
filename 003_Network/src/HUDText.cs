/*
 * Static helpers for floating HUD text entries: one styles an entry's label from a FontEffect
 * config row, and the other places the label above an entity on screen. InitEntryHandle applies
 * size, style, effect, spacing and either a gradient or a flat color, then sets the text with an
 * optional prefix. UpdateEntryPosition projects the entity through the main camera into the
 * agent's UI camera and snaps the result to whole units.
 */
using UnityEngine;

public static class HUDText
{
    public static void InitEntryHandle(NGUIX_HUDTextAgent.Entry ne, int uid)
    {
        // The uid is narrowed to ushort for the lookup; when no row exists, only the overflow mode
        // and the raw text are applied.
        FontEffect fontEffect = RCD.FontEffect((ushort)uid);
        if (fontEffect != null)
        {
            ne.label.fontSize = (int)fontEffect.FontSize;
            ne.label.fontStyle = (FontStyle)fontEffect.FontStyle;
            ne.label.effectStyle = (UILabel.Effect)fontEffect.Effect;
            if (ne.label.effectStyle != UILabel.Effect.None)
            {
                ne.label.effectColor = NGUIText.ParseColor24(fontEffect.EffectColor, 1);
                ne.label.effectDistance = new Vector2(fontEffect.EffectX, fontEffect.EffectY);
            }
            ne.label.spacingX = (int)fontEffect.Spancing;

            // With a gradient, the base color is set to white and the two gradient colors are
            // applied; otherwise the flat FontColor is used.
            if (fontEffect.Gradient != 0)
            {
                ne.label.applyGradient = true;
                ne.label.color = Color.white;
                ne.label.gradientTop = NGUIText.ParseColor24(fontEffect.TopColor, 1);
                ne.label.gradientBottom = NGUIText.ParseColor24(fontEffect.BottomColor, 1);
            }
            else
            {
                ne.label.applyGradient = false;
                ne.label.color = NGUIText.ParseColor24(fontEffect.FontColor, 1);
            }
        }

        ne.label.overflowMethod = UILabel.Overflow.ResizeFreely;
        string text = ne.val;

        if (fontEffect != null)
        {
            if (!string.IsNullOrEmpty(fontEffect.FrontString))
            {
                // The prefix is joined to the value with one space, e.g. prefix X and value 120
                // give X 120.
                text = fontEffect.FrontString + " " + text;
            }
        }

        ne.label.text = text;
    }

    public static bool UpdateEntryPosition(NGUIX_HUDTextAgent.Entry ne, NGUIX_HUDTextAgent agent)
    {
        Vector3 tempPos = EntityUtil.GetEntityPosition(ne.id);
        // A zero position is treated as no entity, and the false result tells the caller the entry
        // could not be placed.
        if (Vector3.zero == tempPos) return false;

        // Raised two world units, then mapped from the main camera's viewport into the UI camera's
        // world space.
        tempPos = tempPos + Vector3.up * 2f;
        Vector3 pos = Camera.main.WorldToViewportPoint(tempPos);
        pos = agent.uiCamera.GetComponent<Camera>().ViewportToWorldPoint(pos);
        pos = new Vector3(pos.x + agent.m_OriginOffset.x, pos.y + agent.m_OriginOffset.y, pos.z);
        ne.label.cachedTransform.position = pos;
        tempPos = ne.label.transform.localPosition;
        // Floored to whole local units, e.g. (12.7, -3.2) becomes (12, -4), and z is reset to 0 so
        // the label stays on the UI plane.
        tempPos.x = Mathf.FloorToInt(tempPos.x);
        tempPos.y = Mathf.FloorToInt(tempPos.y);
        tempPos.z = 0f;
        ne.label.cachedTransform.localPosition = tempPos;
        return true;
    }
}
