/*
 * Turns object graphs into JSON-like text and reads values back out of a parsed JSON tree. On the
 * writing side, JsonUtil walks an object's public instance fields by reflection. SerializeItem
 * picks list, dictionary, class or primitive handling for each value, recursing as needed, and all
 * output goes into one JsonSerializer buffer. Every member is followed by " , " plus a newline,
 * the last one included. On the reading side, JsonObject wraps a node that is a Dictionary<string,
 * object>, an IList, or a primitive or string. Its getters copy values into fields, lists and
 * dictionaries by field name, with GetPrimitive converting each leaf, and missing or unconvertible
 * values come back as null or leave the target as it was.
 */
using System.Reflection;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// Appends raw text; strings are wrapped in quotes, with quotes, backslashes and line breaks
/// inside them escaped.
/// </summary>
public sealed class JsonSerializer
{
    /// <summary>
    /// Text only accumulates here and is never cleared, so each serializer instance holds exactly
    /// one document.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    public void SerializeString(string str)
    {
        // The backslash replacement runs first; otherwise the backslashes added for quotes and
        // control characters would be doubled again. For example, a"b becomes "a\"b".
        builder.Append("\"" + str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"");
    }

    /// <summary>
    /// Bools are written lowercase; other primitives are written with the invariant culture, so a
    /// float always uses a dot as the decimal point.
    /// </summary>
    public void SerializePrimitive(object value)
    {
        // value must not be null, because GetType is called on it; SerializeItem handles null
        // before it gets here.
        Type value_type = value.GetType();

        if (value_type == typeof(string))
        {
            this.SerializeString(value as string);
        }
        else if (value_type == typeof(bool))
        {
            this.Append((bool)value ? "true" : "false");
        }
        else
        {
            this.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    public void Append(string str)
    {
        builder.Append(str);
    }

    public string ToJsonString()
    {
        return builder.ToString();
    }
}


public static class JsonUtil
{
    /// <summary>
    /// An empty name writes the value alone, as inside a list; a non-empty name writes a "name":
    /// prefix. A null item is written as null, and structs without sequential layout are
    /// skipped with nothing written.
    /// </summary>
    public static void SerializeItem(Type item_type, object item, string name, JsonSerializer serializer)
    {
        // Null is checked before anything else, so item_type is only consulted for real values and
        // a null field writes as "name":null.
        if (null == item)
        {
            if ("" != name)
            {
                serializer.SerializeString(name);
                serializer.Append(":");
            }
            serializer.Append("null");
            return;
        }
        // IsPrimitive covers bool, char, the integer types, float and double, but not decimal or
        // string, so strings fall through to the class branch.
        if (item_type.IsPrimitive)
        {
            if ("" != name)
            {
                serializer.SerializeString(name);
                serializer.Append(":");
            }

            serializer.SerializePrimitive(item);
        }
        else if (item_type.IsArray)
        {
            // Arrays implement IList, so they share the list writer.
            JsonUtil.SerializeList(item as IList, name, serializer);
        }
        else if (item_type.IsClass)
        {
            if (item is string)
            {
                if ("" != name)
                {
                    serializer.SerializeString(name);
                    serializer.Append(":");
                }
                serializer.SerializeString(item as string);
            }
            else if (item is IList)
            {
                JsonUtil.SerializeList(item as IList, name, serializer);
            }
            else if (item is IDictionary)
            {
                JsonUtil.SerializeDict(item as IDictionary, name, serializer);
            }
            else
            {
                JsonUtil.SerializeClass(item, name, serializer);
            }
        }
        else if (item_type.IsLayoutSequential)
        {
            JsonUtil.SerializeClass(item, name, serializer);
        }
    }


    public static void SerializeClass(System.Object target, string name, JsonSerializer serializer)
    {
        if ("" != name)
        {
            serializer.SerializeString(name);
            serializer.Append(":{\n");
        }
        else
        {
            serializer.Append("{\n");
        }
        // GetFields() returns public fields only, static ones included, hence the skip below.
        // Properties and private fields never appear in the output.
        FieldInfo[] fields_info = target.GetType().GetFields();
        foreach (FieldInfo info in fields_info)
        {
            if (info.IsStatic)
                continue;
            JsonUtil.SerializeItem(info.FieldType, info.GetValue(target), info.Name, serializer);
            // The separator follows every field, so an object with one int field a = 1 comes out
            // as { "a":1 , } spread over lines, with a comma before the brace.
            serializer.Append(" , \n");
        }
        serializer.Append("\n}\n");
    }

    public static void SerializeList(IList target, string name, JsonSerializer serializer)
    {
        if ("" != name)
        {
            serializer.SerializeString(name);
            serializer.Append(":[\n");
        }
        else
        {
            serializer.Append("[\n");
        }

        // An empty list writes "[" and a newline and then "]" with no trailing newline, while a
        // non-empty list ends with "\n]\n".
        if (target.Count <= 0)
        {
            serializer.Append("]");
        }
        else
        {
            foreach (System.Object item in target)
            {
                // Each element is dispatched on its runtime type, so a List<object> holding 1 and
                // "x" writes 1 and "x" with their own formats.
                SerializeItem(item.GetType(), item, "", serializer);
                serializer.Append(" , \n");
            }
            serializer.Append("\n]\n");
        }
    }

    public static void SerializeDict(IDictionary target, string name, JsonSerializer serializer)
    {
        if ("" != name)
        {
            serializer.SerializeString(name);
            serializer.Append(":{\n");
        }
        else
        {
            serializer.Append("{\n");
        }

        foreach (DictionaryEntry pair in target)
        {
            // Hitting such a key ends the whole loop, so that entry and every entry after it in
            // enumeration order are left out.
            if ((!pair.Key.GetType().IsPrimitive) && (!(pair.Key is string)))
            {
                //ignore key not primitive or string
                break;
            }
            // Keys always go through ToString and are quoted, so an int key 5 is written as "5".
            serializer.SerializeString(pair.Key.ToString());
            serializer.Append(":");
            JsonUtil.SerializeItem(pair.Value.GetType(), pair.Value, "", serializer);
            serializer.Append(" , \n");
        }
        serializer.Append("\n}\n");
    }
}

/// <summary>
/// Wraps one node of a parsed tree. The node is a Dictionary&lt;string, object&gt; for an object,
/// an IList for an array, or a primitive or string for a leaf.
/// </summary>
public class JsonObject
{
    private System.Object m_json;
    public System.Object Json { get { return this.m_json; } }

    public JsonObject(System.Object json)
    {
        this.m_json = json;
    }

    /// <summary>
    /// Converts a primitive or string leaf to want_type with Convert, returning null for null
    /// input, for non-leaf input and for any unsupported type such as long or char. Failures such
    /// as a FormatException on "abc" or an OverflowException from 300 to byte are caught and also
    /// give null. Note that Convert rounds, so 2.7 wanted as Int32 yields 3.
    /// </summary>
    public static object GetPrimitive(Type want_type, object value)
    {
        if (null == value || ((!value.GetType().IsPrimitive) && (!(value is string))))
        {
            return null;// 基础类型目前以及string格式错误
        }

        try
        {
            if (want_type == typeof(Int32))
            {
                return Convert.ToInt32(value);
            }
            else if (want_type == typeof(UInt32))
            {
                return Convert.ToUInt32(value);
            }
            else if (want_type == typeof(string))
            {
                return Convert.ToString(value);
            }
            else if (want_type == typeof(float))
            {
                return Convert.ToSingle(value);
            }
            else if (want_type == typeof(bool))
            {
                return Convert.ToBoolean(value);
            }
            else if (want_type == typeof(Int16))
            {
                return Convert.ToInt16(value);
            }
            else if (want_type == typeof(UInt16))
            {
                return Convert.ToUInt16(value);
            }
            else if (want_type == typeof(double))
            {
                return Convert.ToDouble(value);
            }
            else if (want_type == typeof(byte))
            {
                return Convert.ToByte(value);
            }
            else if (want_type == typeof(sbyte))
            {
                return Convert.ToSByte(value);
            }
            else
            {
                return null;
            }
        }
        catch (System.Exception)
        {
            //类型定义与实际不符
        }

        return null;
    }

    /// <summary>
    /// T only selects the target type; the result is still a boxed object that the caller must
    /// cast.
    /// </summary>
    public object GetField<T>(string field) where T : struct
    {
        return GetField(field, typeof(T));
    }

    /// <summary>
    /// An empty field converts the wrapped node itself; otherwise the node must be a dictionary
    /// that contains the key, or null is returned.
    /// </summary>
    public object GetField(string field, Type want_type)
    {
        if ("" == field)
        {
            return JsonObject.GetPrimitive(want_type, this.m_json);
        }

        Dictionary<string, System.Object> dict = this.m_json as Dictionary<string, System.Object>;
        if (null == dict || !dict.ContainsKey(field))
        {
            return null;// 无该值
        }

        System.Object value = dict[field];
        return JsonObject.GetPrimitive(want_type, value);
    }

    /// <summary>
    /// want is a boxed struct: SetValue writes into that box, and the same box is returned, so
    /// callers must unbox the return value. If the field is missing, want comes back unchanged, and
    /// fields of non-string class type are skipped entirely.
    /// </summary>
    public object GetStruct(string field, object want)
    {
        JsonObject jsonobject = this.GetJsonObject(field);
        if (jsonobject == null)
        {
            return want;
        }

        FieldInfo[] fields_info = want.GetType().GetFields();
        foreach (FieldInfo info in fields_info)
        {
            if (info.IsStatic)
                continue;

            if (info.FieldType.IsClass)// string or class
            {
                if (info.FieldType == typeof(string))
                {
                    info.SetValue(want, jsonobject.GetField(info.Name, info.FieldType));
                }
            }
            else if (info.FieldType.IsLayoutSequential && !info.FieldType.IsPrimitive)
            {
                // GetValue returns a boxed copy of the nested struct, which serves as its default;
                // the recursive call fills that copy, and SetValue stores it back, since changing
                // the copy alone would not reach want.
                info.SetValue(want, jsonobject.GetStruct(info.Name, info.GetValue(want)));
            }
            else
            {
                // Other fields take GetField's result, which is null for types GetPrimitive does
                // not handle.
                info.SetValue(want, jsonobject.GetField(info.Name, info.FieldType));
            }
        }
        return want;
    }

    /// <summary>
    /// Fills an existing class instance in place from the named child object. A nested class field
    /// is only filled if it already holds an instance, because a null want returns at once and
    /// nothing is created.
    /// </summary>
    public void GetObject(string field, object want)
    {
        JsonObject jsonobject = this.GetJsonObject(field);
        if (jsonobject == null || want == null)
        {
            return;
        }

        FieldInfo[] fields_info = want.GetType().GetFields();
        foreach (FieldInfo info in fields_info)
        {
            if (info.IsStatic)
                continue;

            if (info.FieldType.IsClass)// string or class
            {
                if (info.FieldType == typeof(string))
                {
                    info.SetValue(want, jsonobject.GetField(info.Name, info.FieldType));
                }
                else
                {
                    // The current field value is passed by reference, so the nested object is
                    // updated without a SetValue.
                    jsonobject.GetObject(info.Name, info.GetValue(want));
                }
            }
            else if (info.FieldType.IsLayoutSequential && !info.FieldType.IsPrimitive)
            {
                info.SetValue(want, jsonobject.GetStruct(info.Name, info.GetValue(want)));
            }
            else
            {
                // Other fields take GetField's result.
                info.SetValue(want, jsonobject.GetField(info.Name, info.FieldType));
            }
        }
    }

    /// <summary>
    /// Appends one new ITEM per array element to list without clearing it first. String and
    /// primitive elements are converted to ITEM through GetPrimitive, while dictionary elements
    /// fill a fresh ITEM's public fields through GetObject.
    /// </summary>
    public void GetListField<ITEM>(string field, List<ITEM> list) where ITEM : new()
    {
        IList arry = null;
        if ("" == field)
        {
            arry = this.m_json as System.Collections.IList;
        }
        else
        {
            Dictionary<string, System.Object> dict = this.m_json as Dictionary<string, System.Object>;
            if (null == dict || !dict.ContainsKey(field))
            {
                return;//无该值
            }
            arry = dict[field] as System.Collections.IList;
        }

        if (null == arry)
        {
            return;//无该值
        }

        foreach (System.Object _item in arry)
        {
            ITEM item = new ITEM();
            JsonObject item_json = new JsonObject(_item);
            Type item_type = _item.GetType();
            // The branch follows the element's parsed type, not ITEM, so an object node in the
            // JSON always goes through GetObject.
            if (item_type.IsPrimitive || item_type == typeof(string))
            {
                // The parsed value is converted to ITEM before the cast.
                item = (ITEM)item_json.GetField("", typeof(ITEM));
            }
            else if (item_type.IsClass)
            {
                item_json.GetObject("", item);
            }
            else if (item_type.IsLayoutSequential)
            {
                item = (ITEM)item_json.GetStruct("", item);
            }
            list.Add(item);
        }
    }

    /// <summary>
    /// Each element is converted to its own runtime type rather than to string, so a string element
    /// passes through unchanged before the cast.
    /// </summary>
    public void GetListField_string(string field, List<string> list)
    {
        IList arry = null;
        if ("" == field)
        {
            arry = this.m_json as System.Collections.IList;
        }
        else
        {
            Dictionary<string, System.Object> dict = this.m_json as Dictionary<string, System.Object>;
            if (null == dict || !dict.ContainsKey(field))
            {
                return;//无该值
            }
            arry = dict[field] as System.Collections.IList;
        }

        if (null == arry)
        {
            return;//无该值
        }

        foreach (System.Object _item in arry)
        {
            string item = "";
            JsonObject item_json = new JsonObject(_item);
            item = (string)item_json.GetField("", _item.GetType());
            list.Add(item);
        }
    }


    /// <summary>
    /// Every JSON key is a string converted to KEY through GetPrimitive, so "3" becomes 3 for an
    /// int KEY. Entries are added to dict without clearing it, and Dictionary.Add throws if a key
    /// is already present.
    /// </summary>
    public void GetDictField<KEY, ITEM>(string field, Dictionary<KEY, ITEM> dict) where ITEM : new()
    {
        JsonObject _json = this.GetJsonObject(field);
        if (_json == null)
        {
            return;
        }

        Dictionary<string, System.Object> _dict = _json.Json as Dictionary<string, System.Object>;
        if (null == _dict)
        {
            return;
        }

        foreach (KeyValuePair<string, System.Object> item in _dict)
        {
            KEY key = (KEY)JsonObject.GetPrimitive(typeof(KEY), item.Key);

            ITEM val = new ITEM();
            JsonObject item_json = new JsonObject(item.Value);
            // Leaf values are converted to ITEM; any other value, such as a nested object, fills a
            // new ITEM through GetObject.
            if (item.Value.GetType().IsPrimitive || item.Value.GetType() == typeof(string))
            {
                val = (ITEM)item_json.GetField("", typeof(ITEM));
            }
            else
            {
                item_json.GetObject("", val);
            }
            dict.Add(key, val);
        }
    }

    /// <summary>
    /// Works like GetDictField, except each value is converted to its own runtime type and then
    /// cast to string.
    /// </summary>
    public void GetDictField_string<KEY>(string field, Dictionary<KEY, string> dict)
    {
        JsonObject _json = this.GetJsonObject(field);
        if (_json == null)
        {
            return;
        }

        Dictionary<string, System.Object> _dict = _json.Json as Dictionary<string, System.Object>;
        if (null == _dict)
        {
            return;
        }

        foreach (KeyValuePair<string, System.Object> item in _dict)
        {
            KEY key = (KEY)JsonObject.GetPrimitive(typeof(KEY), item.Key);

            string val = "";
            JsonObject item_json = new JsonObject(item.Value);
            val = (string)item_json.GetField("", item.Value.GetType());
            dict.Add(key, val);
        }
    }

    /// <summary>
    /// An empty field returns this same instance rather than a copy. Otherwise the child is wrapped
    /// in a new JsonObject, and a missing key or a non-dictionary node gives null.
    /// </summary>
    public JsonObject GetJsonObject(string field)
    {
        if ("" == field)
        {
            return this;
        }

        Dictionary<string, System.Object> dict = this.m_json as Dictionary<string, System.Object>;
        if (null == dict || !dict.ContainsKey(field))
        {
            return null;
        }

        return new JsonObject(dict[field]);
    }
}
