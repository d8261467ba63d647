/*
 * Fills the tables from CSV files, with LoadAllTextFile running load_from_csv over every table
 * Foreach finds. Each field's attributes decide whether and how it loads: RCDNotCsvAttribute, or
 * neither auto-load attribute, leaves it untouched. RCDAutoLoadAttribute keys a dictionary by one
 * record field or fills a list in file order, and RCDAutoLoadMergeKeyAttribute keys a dictionary
 * by two record fields combined through merge_id. The file name comes from the attribute or else
 * from the record type's name, and is searched under csvPath, then csvPath_client_only.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.IO;
using UnityEngine;
public static partial class RCD
{
    //! 记录一些错误信息
    static void log_error(string log)
    {
    }

    //未处理 enum
    static string find_id_key_name(Type type)
    {
        // Checks the record type's public fields for id, Id, then ID and returns the first
        // present; an empty string means none, which the loaders treat as failure.
        if (type.GetField("id") != null)
            return "id";
        if (type.GetField("Id") != null)
            return "Id";
        if (type.GetField("ID") != null)
            return "ID";
        return "";
    }

    //未处理 enum
    static string find_level_key_name(Type type)
    {
        // Looks for level, then Level; an empty string when neither field exists.
        if (type.GetField("level") != null)
            return "level";
        if (type.GetField("Level") != null)
            return "Level";
        return "";
    }

    static object merge_id(Type subType, object sub1, object sub2)
    {
        // Picks the merge overload from subType; each cast unboxes, so the values must already be
        // exactly that type, otherwise an InvalidCastException reaches Foreach's catch and the
        // table keeps only the rows added so far. Any subType other than ushort or int goes to the
        // uint overload.
        if (typeof(ushort) == subType)
            return UnionTools.merge((ushort)sub1, (ushort)sub2);
        if (typeof(int) == subType)
            return UnionTools.merge((int)sub1, (int)sub2);
        return UnionTools.merge((uint)sub1, (uint)sub2);
    }

    static void load_from_csv(FieldInfo fieldInfo, IDictionary dic, IList list, Type record_type, Type key_type)
    {
        // A field holding null yields neither collection and is skipped.
        if (dic == null && list == null)
            return;
        object obj = System.Attribute.GetCustomAttribute(fieldInfo, typeof(RCDNotCsvAttribute));
        // Fields marked RCDNotCsvAttribute are skipped here, though read_from_package still loads
        // them.
        if (obj != null) 
            return;
        RCDAutoLoadAttribute attr = System.Attribute.GetCustomAttribute(fieldInfo, typeof(RCDAutoLoadAttribute)) as RCDAutoLoadAttribute;
        RCDAutoLoadMergeKeyAttribute attrMerge = System.Attribute.GetCustomAttribute(fieldInfo, typeof(RCDAutoLoadMergeKeyAttribute)) as RCDAutoLoadMergeKeyAttribute;
        if (attr == null && attrMerge == null)
            return;
        string fileName = "";
        // RCDAutoLoadAttribute's file name takes precedence; when neither attribute names a file,
        // the record type's name is used, e.g. m_Spell loads Spell.csv.
        if (attr != null && !string.IsNullOrEmpty(attr.m_FileName))
            fileName = attr.m_FileName;
        else if (attrMerge != null && !string.IsNullOrEmpty(attrMerge.m_FileName))
            fileName = attrMerge.m_FileName;

        if (string.IsNullOrEmpty(fileName))
            fileName = record_type.Name;
        string filePath = csvPath + fileName + ".csv";
        if (!File.Exists(filePath))
        {
            filePath = csvPath_client_only + fileName + ".csv";
            if (File.Exists(filePath) == false)
            {
                // A file missing from both folders leaves the table with its previous contents,
                // because nothing has been cleared yet.
                log_error("can not find : " + fileName + ".csv");
                return;
            }
        }

        // When a field has both attributes, RCDAutoLoadAttribute decides which branch runs.
        if (attr != null)
        {
            if (dic != null)
            {
                // Cleared in place rather than replaced, so the references held by get_record's
                // caches stay valid.
                dic.Clear();
                string keyName = attr.m_Key;
                if (string.IsNullOrEmpty(keyName))
                {
                    keyName = find_id_key_name(record_type);
                    if (string.IsNullOrEmpty(keyName))
                    {
                        log_error(fieldInfo.Name + " 's type has no key field");
                        return;
                    }
                }
                // The dictionary is keyed by the column named in the attribute or, failing that,
                // by the id field found above; the reader's returned message goes to log_error.
                log_error(RecordCSV.ReadFromCsvFileDic(filePath, dic, record_type, keyName, false, true));
            }
            else if (list != null)
            {
                list.Clear();
                // List tables keep the row order of the file.
                log_error(RecordCSV.ReadFromCsvFileList(filePath, list, record_type, false, true));
            }
        }
        else if (attrMerge != null)
        {
            if (dic == null)
            {
                log_error(fieldInfo.Name + "has an error AutoLoad Attribute");
                return;
            }
            dic.Clear();
            List<object> _list = new List<object>();
            // Rows are first read into a plain list, since the key is not one column but is
            // computed below from two fields.
            log_error(RecordCSV.ReadFromCsvFileList(filePath, _list, record_type, false, true));
            // An empty or unreadable file leaves the dictionary empty.
            if (_list.Count <= 0)
                return;

            string subKeyName1 = attrMerge.m_SubKey1;
            if (string.IsNullOrEmpty(subKeyName1))
            {
                subKeyName1 = find_id_key_name(record_type);
                if (string.IsNullOrEmpty(subKeyName1))
                {
                    log_error(fieldInfo.Name + " 's type has no sub key 1 field");
                    return;
                }
            }

            string subKeyName2 = attrMerge.m_SubKey2;
            if (string.IsNullOrEmpty(subKeyName2))
            {
                // Without a second sub key in the attribute, a level or Level field is used.
                subKeyName2 = find_level_key_name(record_type);
                if (string.IsNullOrEmpty(subKeyName2))
                {
                    log_error(fieldInfo.Name + " 's type has no sub key 2 field");
                    return;
                }
            }

            FieldInfo fieldInfo1 = record_type.GetField(subKeyName1);
            if (fieldInfo1 == null)
            {
                log_error(fieldInfo.Name + "'s type has no sub key field := " + subKeyName1);
                return;
            }

            FieldInfo fieldInfo2 = record_type.GetField(subKeyName2);
            if (fieldInfo2 == null)
            {
                log_error(fieldInfo.Name + "'s type has no sub key field := " + subKeyName2);
                return;
            }

            // The attribute's m_SubKeyType, when set, chooses the merge overload; otherwise the
            // first sub key field's own type does.
            Type subType = attrMerge.m_SubKeyType;
            if (subType == null)
                subType = fieldInfo1.FieldType;
            
            foreach (var _o in _list)
            {
                object sub1 = fieldInfo1.GetValue(_o);
                object sub2 = fieldInfo2.GetValue(_o);
                object mergeId = merge_id(subType, sub1, sub2);
                // The indexer overwrites, so two rows with the same key pair keep the later one;
                // read_from_package uses Add instead and stops at such a duplicate.
                dic[mergeId] = _o;
            }
        }
    }

    public static void LoadAllTextFile()
    {
        long time = (long)Util.systemTime;
        // Each table loads independently: an exception in one is swallowed by Foreach and the
        // others still load.
        Foreach(load_from_csv);
        time = (long)Util.systemTime;
    }        
}
