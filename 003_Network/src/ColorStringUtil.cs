/*
 * Builds the color tags used in label text: a six-digit hex color in square brackets, with "[-]"
 * closing a colored run. Colors are chosen from an item quality, an attribute value, a value's
 * position within a range, a ColorType name, or a "0x"-prefixed hex string. A name is resolved by
 * first testing for the hex form, then parsing it as a ColorType and mapping that to one of the
 * static tags, with White as the fallback. The class also spells a number as localized number
 * words through "TextNum_" keys, and splits a number into its decimal digits.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;

/// <summary>
/// Fixed color tags for general text and for each chat channel. Being const, they are baked into
/// the code that uses them.
/// </summary>
public class FontColorPattern
{
	public const string DepthGray = "[4C4C4C]";
	public const string LightGray = "[C9C9C9]";
	public const string Red = "[C32900]";
	public const string Orange = "[F5C901]";
	public const string Blue = "[6DA9EC]";
    public const string WhiteFull = "[FFFFFF]";
    public const string LightGreen = "[10DA00]";

    public const string Chat_World = "[00D100]";
    public const string Chat_Guild = "[FFBE21]";
    public const string Chat_System = "[C32900]";
    public const string Chat_Whisper = "[B700B5]";
}

public class ColorStringUtil 
{
	/// <summary>
	/// Tag put in front of broadcast tip text; ToolTipPanel uses the same literal.
	/// </summary>
	public const string Tips_Color = "[C9AC80]";


    /// <summary>
    /// Mutable static tags returned by GetColorByColorType; reassigning one changes every later
    /// lookup of that color.
    /// </summary>
    public static string Gray = "[808080]";
    public static string Red = "[FF0000]";
    public static string White = "[FFFFFF]";
    public static string Green = "[00FF00]";
    public static string Ondine = "[64C700]";
    public static string Orange = "[FF4300]";
    public static string Blue = "[0000FF]";
    public static string Purple = "[FF00FF]";
    public static string DarkGolden = "[FFFF00]";
    public static string Cyan = "[00B0F0]";
    public static string DarkBrown = "[948A54]";
    public static string DarkRed = "[C00000]";
    public static string FaintYellow = "[FFFF99]";
    public static string DarkYellow = "[C8C800]";
    public static string Magenta = "[FF00FF]";
    public static string Yellow = "[FFFF00]";
    public static string Pink = "[FF99CC]";
    public static string Brown = "[A05023]";

    public static string LightYellow = "[FFF799]";
    public static string OrangeYellow = "[F39800]";
    public static string Blue_ = "[00A0E9]";
    public static string BrilliantBlue = "[00FFFF]";
    public static string Wine = "[E4007F]";
    public static string LightYellow_1 = "[F3A65E]";
    public static string Purple_1 = "[601986]";
    public static string DarkBrown_1 = "[201107]";
    public static string DarkGreen = "[005e15]";
    public static string DarkBlue = "[004986]";
    public static string Yellow_1 = "[fff45c]";
    public static string Yellow_2 = "[FFC000]";


    /// <summary>
    /// Closes a colored run opened by any of the tags above.
    /// </summary>
    public static string ColorEndMark = "[-]";
    public static string ColorStartMarkLeft = "[";
    public static string ColorStartMarkRight = "]";


    /// <summary>
    /// Quality D and any unlisted quality both fall back to the White tag.
    /// </summary>
    static public string GetColorByPropQualityType(ItemQualityType type)
    {
        switch (type)
        {
            case ItemQualityType.ItemQualityType_D:
                return ColorStringUtil.White;//白
            case ItemQualityType.ItemQualityType_C:
                return "[58A81D]";//绿
            case ItemQualityType.ItemQualityType_B:
                return "[0099E8]";//蓝
            case ItemQualityType.ItemQualityType_A:
                return "[9B43FF]";//紫
            case ItemQualityType.ItemQualityType_S:
                return "[DD8D01]";//橙
            default:
                return ColorStringUtil.White;//白
        }
    }

    #region 颜色表示

    /// <summary>
    /// Ranges are inclusive. For example, 30 falls in 26..38 and gets "[0099E8]", while 0 or 51
    /// gets WhiteFull.
    /// </summary>
    public static string GetItemAttributeColor(uint attribute)
    {
        if (attribute >= 1 && attribute <= 25)
        {
            return "[58A81D]";
        }
        else if (attribute >= 26 && attribute <= 38)
        {
            return "[0099E8]";
        }
        else if (attribute >= 39 && attribute <= 45)
        {
            return "[9B43FF]";
        }
        else if (attribute >= 46 && attribute <= 50)
        {
            return "[DD8D01]";
        }
        else
        {
            return FontColorPattern.WhiteFull;
        }
    }

    /// <summary>
    /// Maps where value sits between min and maxValue to a tier color. For example, value 70, min
    /// 50 and max 100 give 20/50 = 0.4, which is at most 0.5, so the result is "[58A81D]".
    /// </summary>
    public static string GetItemDamoColor(uint value, uint min, uint maxValue)
    {
        // A zero maximum returns an empty string, so no tag is added at all.
        if (maxValue == 0)
            return "";

        float barValue = (float)(value - min) / (float)(maxValue - min);

        if (barValue <= 0.5f)
            return "[58A81D]";
        else if (barValue <= 0.8f)
            return "[0099E8]";
        else if (barValue <= 0.95f)
            return "[9B43FF]";
        else if (barValue <= 1)
            return "[DD8D01]";
        else
            return FontColorPattern.WhiteFull;
    }

    #endregion

    #region

    /// <summary>
    /// The hex form is checked before the name, so "0xFF8800" returns "[FF8800]" without any enum
    /// lookup.
    /// </summary>
    public static string GetColorByColorType(string color)
    {
        if (IsHexColorString(color))
        {
            return PaseHexColor(color);
        }

        // Both unknown names and ColorType.Count come out as White, because Count has no case in
        // the switch below.
        ColorType tmpType = GetColorType(color);

        switch (tmpType)
        {
            case ColorType.Gray:
                return Gray;
            case ColorType.Red:
                return Red;
            case ColorType.White:
                return White;
            case ColorType.Green:
                return Green;
            case ColorType.Ondine:
                return Ondine;
            case ColorType.Orange:
                return Orange;
            case ColorType.Blue:
                return Blue;
            case ColorType.Purple:
                return Purple;
            case ColorType.DarkGolden:
                return DarkGolden;
            case ColorType.Cyan:
                return Cyan;
            case ColorType.DarkBrown:
                return DarkBrown;
            case ColorType.DarkRed:
                return DarkRed;
            case ColorType.FaintYellow:
                return FaintYellow;
            case ColorType.DarkYellow:
                return DarkYellow;
            case ColorType.Magenta:
                return Magenta;
            case ColorType.Yellow:
                return Yellow;
            case ColorType.Pink:
                return Pink;
            case ColorType.Brown:
                return Brown;
        }

        return White;
    }

    /// <summary>
    /// Parsing is case-insensitive, so "green" and "GREEN" both give Green. Enum.Parse also accepts
    /// numerals: "3" gives Green, and "99" gives an undefined value that GetColorByColorType turns
    /// into White.
    /// </summary>
    public static ColorType GetColorType(string stringType)
    {
        ColorType defaultType = ColorType.White;
        if (string.IsNullOrEmpty(stringType))
        {
            return defaultType;
        }
        try
        {
            defaultType = (ColorType)Enum.Parse(typeof(ColorType), stringType, true);
        }
        catch (Exception)
        {
            return ColorType.White;
        }
        return defaultType;
    }

    /// <summary>
    /// Takes the six characters after the two-character prefix, so it needs at least eight
    /// characters after trimming; IsHexColorString guarantees that on the path through
    /// GetColorByColorType.
    /// </summary>
    public static string PaseHexColor(string hexColor)
    {
        return ColorStartMarkLeft + hexColor.Trim().Substring(2, 6) + ColorStartMarkRight;
    }

    /// <summary>
    /// Accepts only a trimmed string of exactly eight characters that starts with "0x" or "0X".
    /// </summary>
    public static bool IsHexColorString(string hexColor)
    {
        if (string.IsNullOrEmpty(hexColor))
        {
            return false;
        }

        string coloStr = hexColor.Trim();
        if (coloStr.StartsWith("0x", true, null) && coloStr.Length == 8)
        {
            // The pattern is not anchored. However, with length 8 and an 'x' at index 1, only the
            // window starting at index 2 can match, so all six trailing characters must be hex
            // digits.
            Regex regex = new Regex(@"[0-9a-fA-F]{6}");
            Match match = regex.Match(coloStr, 0, coloStr.Length);
            if (match.Success)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Spells a number through localized unit words, recursing on the multiplier of each unit. For
    /// example, 12345 yields the keys for 1, 10000, 2, 1000, 3, 100, 4, 10 and then 5.
    /// </summary>
    public static string NumToTextNum(uint num)
    {
        StringBuilder sb = new StringBuilder();
        if (num >= 100000000)
        {
            sb.Append(NumToTextNum(num / 100000000));
            sb.Append(Localization.Get("TextNum_100000000"));
            num = num % 100000000;
        }

        if (num >= 10000)
        {
            sb.Append(NumToTextNum(num / 10000));
            sb.Append(Localization.Get("TextNum_10000"));
            num = num % 10000;
        }

        if (num >= 1000)
        {
            sb.Append(NumToTextNum(num / 1000));
            sb.Append(Localization.Get("TextNum_1000"));
            num = num % 1000;
        }

        if(num >= 100)
        {
            sb.Append(NumToTextNum(num / 100));
            sb.Append(Localization.Get("TextNum_100"));
            num = num % 100;
        }

        if(num >= 10)
        {
            sb.Append(NumToTextNum(num / 10));
            sb.Append(Localization.Get("TextNum_10"));
            num = num % 10;
        }

        // A number that ends in zero, such as 20 (giving 2 and 10), stops here, so no word for
        // zero is added. An input of 0 leaves the builder empty and falls through to produce
        // TextNum_0.
        if(num == 0 && sb.Length > 0)
        {
            return sb.ToString();
        }

        sb.Append(Localization.Get("TextNum_" + num.ToString()));
        return sb.ToString();
    }

    /// <summary>
    /// Digits are collected from least to most significant and then reversed, so 305 gives [3, 0,
    /// 5]. An input of 0 never enters the loop and returns an empty list.
    /// </summary>
    public static List<uint> UintToNumList(uint num)
    {
        List<uint> numList = new List<uint>();
		for (var i = num; i > 0; i = i / 10)
		{
			numList.Add(i % 10);
		}
		numList.Reverse();
		return numList;
    }
    #endregion
}
