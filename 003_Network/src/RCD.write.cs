/*
 * Writes every auto-loaded table into one zlib DataPackage, one block per table under the name the
 * readers look for, and saves it at binaryPackagePath under ResManager.ResPath together with the
 * UI localization CSV. foreach_temp_package is the shared slot through which save_to_package and
 * read_from_package reach the package during a Foreach pass.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.IO;
using UnityEngine;

public static partial class RCD
{
    static DataPackage foreach_temp_package = null;
    static void save_to_package(FieldInfo fieldInfo, IDictionary dic, IList list, Type record_type, Type key_type)
    {
        if (dic == null && list == null) return;
        // Unlike load_from_csv, RCDNotCsvAttribute is not checked, so such fields are written
        // whenever they carry an auto-load attribute.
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

        int count = 0;
        IEnumerable enumerable = list;
        if (dic != null)
        {
            // Dictionaries are written as their values only; keys are not stored, and the readers
            // rebuild them from record fields.
            enumerable = dic.Values;
            count = dic.Values.Count;
        }
        else
        {
            count = list.Count;
        }
        // A null result from the writer adds no block for this table.
        byte[] mem = RecordAccess.WriteToMemory(enumerable, record_type, count);
        if (mem != null)
        {
            foreach_temp_package.WriteDataBlock(mem, fileName);
        }
    }

    public static void SaveAllBinaryFileToPackage()
    {
        DataPackage package = new DataPackage(DataPackage.CompressMode.Zlib);
        // Set only for the Foreach pass, since save_to_package writes through this field.
        foreach_temp_package = package;
        Foreach(save_to_package);
        foreach_temp_package = null;

        // Stored below under the block name UI_Localization, which LoadAllBinaryFile_www reads
        // back.
        byte[] ui_local_byte = File.ReadAllBytes(Application.dataPath + "/UI/Others/Resources/Localization.csv");
        if (ui_local_byte != null)
        {
            package.WriteDataBlock(ui_local_byte, "UI_Localization");
        }

        package.SaveToFile(ResManager.ResPath + binaryPackagePath);
    }
}
