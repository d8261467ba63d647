/*
 * Fills the same tables from one zlib-compressed DataPackage instead of CSV files, following
 * load_from_csv except that RCDNotCsvAttribute is not checked, so those fields load here too.
 * LoadAllBinaryFile reads the package synchronously from disk, and LoadAllBinaryFile_www fetches
 * it through WWW in a coroutine. Both hand it to LoadAllBinaryFileFromPackage, which parks it in
 * the shared foreach_temp_package while Foreach runs read_from_package over every table. Each
 * table is found by the block name the writer used: the attribute's file name, or else the record
 * type's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
public static partial class RCD
{
    public static void read_from_package(FieldInfo fieldInfo, IDictionary dic, IList list, Type record_type, Type key_type)
    {
        if (dic == null && list == null) return;
        RCDAutoLoadAttribute attr = Attribute.GetCustomAttribute(fieldInfo, typeof(RCDAutoLoadAttribute)) as RCDAutoLoadAttribute;
        RCDAutoLoadMergeKeyAttribute attrMerge = Attribute.GetCustomAttribute(fieldInfo, typeof(RCDAutoLoadMergeKeyAttribute)) as RCDAutoLoadMergeKeyAttribute;
        if (attr == null && attrMerge == null) return;
        string fileName = "";
        if (attr != null && !string.IsNullOrEmpty(attr.m_FileName))
            fileName = attr.m_FileName;
        else if (attrMerge != null && !string.IsNullOrEmpty(attrMerge.m_FileName))
            fileName = attrMerge.m_FileName;

        if (string.IsNullOrEmpty(fileName))
            fileName = record_type.Name;

        // foreach_temp_package is set only inside LoadAllBinaryFileFromPackage, so this callback
        // works only from there; a missing block leaves the table with its previous contents.
        byte[] mem = foreach_temp_package.GetDataBlock(fileName);
        if (mem == null)
        {
            log_error("get data block failed := " + fileName);
            return;
        }

        if (attr != null)
        {
            if (dic != null)
            {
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

                // ReadFromMemoryX keys the dictionary by the keyName field of each record.
                log_error(RecordAccess.ReadFromMemoryX(mem, dic, record_type, keyName));
            }
            else if (list != null)
            {
                list.Clear();
                log_error(RecordAccess.ReadFromMemory(mem, list, record_type));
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
            // Merged tables were written as flat record lists, so their keys are rebuilt here from
            // the two sub key fields.
            log_error(RecordAccess.ReadFromMemory(mem, _list, record_type));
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

            Type subType = attrMerge.m_SubKeyType;
            if (subType == null)
                subType = fieldInfo1.FieldType;
            
            foreach (var _o in _list)
            {
                object sub1 = fieldInfo1.GetValue(_o);
                object sub2 = fieldInfo2.GetValue(_o);
                // Add throws on a repeated merged key; Foreach catches it, so that table keeps
                // only the rows added before the duplicate.
                dic.Add(merge_id(subType, sub1, sub2), _o);
            }
        }
    }


    public static void LoadAllBinaryFileFromPackage(DataPackage data_package)
    {
        // Set before the walk and cleared after it; read_from_package reaches the package only
        // through this field.
        foreach_temp_package = data_package;
        Foreach(read_from_package);
        foreach_temp_package = null;
    }

    public static void LoadAllBinaryFile()
    {
        // Synchronous; File.ReadAllBytes throws when the package file is missing.
        byte[] package_data = File.ReadAllBytes(ResManager.ResPath + binaryPackagePath);
        DataPackage package = new DataPackage(package_data, DataPackage.CompressMode.Zlib);
        LoadAllBinaryFileFromPackage(package);
    }

    public static System.Collections.IEnumerator LoadAllBinaryFile_www()
    {
        var www = new WWW(ResManager.WWW_Path(binaryPackagePath));
        // The resource loading count is raised for the length of the download and lowered as soon
        // as it ends, before the data is parsed.
        ResManager.IncResourceLoadingCount();
        yield return www;
        ResManager.DecResourceLoadingCount();
        // On a download error nothing is loaded and the data-loaded event is not raised.
        if (www.error != null)
        {
            Debug.LogError("Load Binary Record Data Package failed!");
        }
        else
        {
            var csv_data = new DataPackage(www.bytes, DataPackage.CompressMode.Zlib);
            LoadAllBinaryFileFromPackage(csv_data);
            if (TSingletonX<UtilGlobalEvent>.Me != null)
            {
                // The event fires before UI_Localization is loaded below, so its listeners run
                // before this package's localization text is in place.
                TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnStatic_Record_DataLoaded, null);
            }
            var ui_local_byte = csv_data.GetDataBlock("UI_Localization");
            if (ui_local_byte != null)
            {
                Localization.LoadCSV(ui_local_byte, false);
            }
        }
    }

}
