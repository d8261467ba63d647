/*
 * Applies a style record, looked up by the component's LabelStyle, to the attached UILabel,
 * copying only the fields that hold a value and the colors the component opts into, then marks the
 * label dirty.
 */
using UnityEngine;

public static class CustomFontStyle
{
    public static void SetLabelStyle(NGUIX_CustomLabelStyle style)
    {
        FontCss fontCss = RCD.FontCss(style.LabelStyle);
        if (fontCss == null)
        {
            return;
        }

        var lb = style.GetComponent<UILabel>();
        if (null == lb)
        {
            return;
        }

        if (fontCss.FontSize > 0)
        {
            lb.fontSize = fontCss.FontSize;
        }

        if (style.FontColorChange)
        {
            lb.color = fontCss.getFntColor();
        }

        if (fontCss.EffectStyle > -1)
        {
            lb.effectStyle = (UILabel.Effect)fontCss.EffectStyle;
        }

        if (style.EffectColorChange)
        {
            lb.effectColor = fontCss.getEffectColor();
        }

        // If either offset is -1, the effect distance is left as it is.
        if (fontCss.Effect_X != -1 && fontCss.Effect_Y != -1)
        {
            lb.effectDistance = new Vector2(fontCss.Effect_X, fontCss.Effect_Y);
        }

        lb.SetDirty();
    }
}
