/*
 * Expands placeholder tags in a localized string into text that NGUI can show. The string is
 * scanned one character at a time, and a tag from '<' to the next '>' is replaced only when it
 * starts with "<PlayerName". The replacement is the main player's "EntityName" value. Every other
 * character, including unmatched tags, is copied through unchanged. The constants are tag and key
 * names kept in one place so the same match strings can be shared.
 */
using System;
using System.Text;
using UnityEngine;

//  本地化字符串解析
public class LocalStringParser
{
    public const string Match_MainPlayerName = "<PlayerName>";//本地替换符，多种类型的匹配符会在程序中以一个字符串做为匹配值公用多次，所以写为属性
    public const string Match_showtex_linkstring = "<showtex=苹果;link=1>";
    public const string Match_param = "<param=0>";//本地替换特殊符，特殊符内所包含的键值对，在解析完成后应当清空，这个属性主要用于替换符内的键值对匹配的泛型，实际的解析过程中应当另行设置匹配
    public const string param = "param";
    public const string showtext = "showtext";
    public const string link = "link";
    public const string signedContext = "signedContext";
    public const string questId = "questId";
    public const string map = "map";
    public const string x = "x";
    public const string y = "y";
    public const string z = "z";
    //解析主玩家名
    private static string LocalPlayerNameParse()
    {
        // With no player component the result is empty, and the caller then leaves the tag in the
        // text as written.
        EntityBaseComponent entityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null == entityBase)
        {
            return string.Empty;
        }

        string entityName = entityBase.GetValueT<string>("EntityName", string.Empty);
        return entityName;
    }

    /// <summary>
    /// 解析本地化转为NGUI显示的文字
    /// 暂时只支持玩家名显示替换
    /// </summary>
    /// <param name="localString"></param>
    /// <param name="questId"></param>
    /// <returns></returns>
    public static string AnalysisLocalStringToNGUIString(string localString, int questId = -1)
    {
        StringBuilder str = new StringBuilder();//负责承装解析后加工处理的字符
        if (string.IsNullOrEmpty(localString))
        {
            return str.ToString();
        }

        char c = ' ';//从输入字符串读取的每一个字符队列
        for (int i = 0, len = localString.Length; i <= len - 1; i++)
        {//遍历输入的字符串,回车做为一个字符也会被读入
            c = localString[i];
            // A '<' that is the last character cannot start a tag, so it falls through and is
            // appended literally.
            if (c == '<' && (i + 1) <= len - 1)
            {//识别开始符
                // Finds the nearest '>' after the '<'. When there is none, the '<' is copied as
                // text.
                int endIndex = localString.IndexOf('>', i + 1);//搜索标识符，从'<'后开始搜查，避免<>
                if (endIndex >= 0 && endIndex <= len - 1)
                {//搜索标识符成功
                    // The tag runs from '<' to '>' inclusive. In "Hi <PlayerName>!", i=3 and
                    // endIndex=14, so tem is "<PlayerName>".
                    string tem = localString.Substring(i, endIndex - i + 1);//取得匹配串以供比对
                    if (string.IsNullOrEmpty(tem))
                    {
                        str.Append(c);
                        continue;
                    }

                    // This is a prefix test, so "<PlayerName=x>" is replaced as well.
                    if (tem.StartsWith("<PlayerName"))
                    {//解析玩家向导名
                        string playerName = LocalPlayerNameParse();
                        if (string.IsNullOrEmpty(playerName))
                        {//相比较容错处理更重要的是开发期发现错误
                            // Only the '<' is appended here. The loop then keeps going from the
                            // next character, so the rest of the tag is copied as plain text.
                            str.Append(c);
                            continue;
                        }
                        // The loop's i++ then moves past the '>', so no character of the tag is
                        // copied.
                        i = endIndex;//指针跳转至替换符结尾处
                        str.Append(playerName);
                        continue;
                    }//玩家命名替换结束
                }//Plan A搜索匹配操作结束
            }
            str.Append(c);
        }

        return str.ToString();
    }
}
