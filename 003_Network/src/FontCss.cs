/*
 * Holds one font style record and turns its colour strings into engine colours. getFntColor and
 * getEffectColor return white and black when their string is empty. Otherwise both pass the string
 * to getColorByStr, which keeps the text before the first '/'. It converts that text to a hex
 * string with CoreStringTools.CharsToHexString, then to a Color with StringToEngineColor. The
 * numeric style fields default to -1.
 */
using System;
using UnityEngine;

public class FontCss
{
    /// <summary>
    ///  Name
    /// </summary>
    public string Id = string.Empty;

    /// <summary>
    ///  UsageDes
    /// </summary>
    public string UsageDes = string.Empty;

    /// <summary>
    ///  FontSize
    /// </summary>
    public int FontSize = -1;

    /// <summary>
    ///  FontColor
    /// </summary>
    public string FontColorStr = string.Empty;

    /// <summary>
    ///  EffectColor
    /// </summary>
    public string EffectColorStr = string.Empty;

    /// <summary>
    ///  EffectStyle
    /// </summary>
    public int EffectStyle = -1;

    /// <summary>
    ///  Effect_X
    /// </summary>
    public float Effect_X = -1;

    /// <summary>
    ///  Effect_Y
    /// </summary>
    public float Effect_Y = -1;

    public Color getFntColor()
    {
        if (string.IsNullOrEmpty(FontColorStr))    // 字体如果为空，转化会导致字体变灰色。
        {
            return Color.white;
        }

        Color _Return = getColorByStr(FontColorStr);

        return _Return;
    }

    public Color getEffectColor()
    {
        if (string.IsNullOrEmpty(EffectColorStr))   // 阴影如果为空，描边会导致描边为灰色。
        {
            return Color.black;
        }

        Color _Return = getColorByStr(EffectColorStr);

        return _Return;
    }

    protected Color getColorByStr(string strColorParam)
    {
        // Only the text before the first '/' is used, and a string without '/' is used whole. For
        // example, "ff0000/x" uses "ff0000".
        string[] ret = strColorParam.Split('/');

        char[] charColor = ret[0].ToCharArray();
        string hexInput = CoreStringTools.CharsToHexString(charColor);

        Color _Return = CoreStringTools.StringToEngineColor(hexInput);

        return _Return;
    }
}
