/*
 * A singleton that loads the scene NPC configuration package and serves per-map scene configs.
 * LoadSceneConfig is a coroutine: it downloads the package through WWW, decompresses it into a
 * DataPackage, then sends each non-empty block by its name. "transmit_table" goes to m_Transimt,
 * "aitable" goes to AIStateTable.LoadFromXml, and every other block is parsed as JSON into a
 * SceneConfig stored under the block name. GetSceneConfig turns a map id into a key through
 * MapData.NpcConfigFilePath. It finds nothing until the coroutine has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NPC配置管理器
/// 
/// 功能：
/// 1、保存配置管理器信息数据，获得新生成的NPC的配置信息
/// 
/// 读取生成的配置文件
/// </summary>

public class NpcConfigManager : TSingleton<NpcConfigManager>
{
    public transmit m_Transimt = new transmit();

    private Dictionary<string, SceneConfig> m_SceneConfig = new Dictionary<string, SceneConfig>();   // NPC配置管理总表

    public IEnumerator LoadSceneConfig()
    {
        string file = ResManager.WWW_Path("data/scene_npc_config.package");           // 路径查询
        WWW www = new WWW(file);
        // Suspends the coroutine until the download finishes, so this method must run as a
        // coroutine.
        yield return www;

        if (www.error != null)
        {
            Debug.Log("load scene config failed! , error := " + www.error);
            // On failure it stops without touching m_SceneConfig, the transmit table or the AI
            // table.
            yield break;
        }

        DataPackage package = new DataPackage(www.bytes, DataPackage.CompressMode.CompressMode_Decompression);     // 数据包
        List<string> all_file = package.AllFileInPackage;                                                          // 数据包数据

        foreach (string file_in_package in all_file)
        {
            byte[] package_data = package.GetDataBlock(file_in_package);
            if (package_data != null)
            {
                string package_string = Utf8Util.String(package_data);
                if (!string.IsNullOrEmpty(package_string))
                {
                    if (file_in_package.Equals("transmit_table"))
                    {
                        m_Transimt.load_json(package_string);
                    }
                    else if (file_in_package.Equals("aitable"))
                    {
                        AIStateTable.LoadFromXml(package_string);
                    }
                    else
                    {
                        addNewSceneConfig(file_in_package, package_string);
                    }
                }
            }
        }
    }

    private void addNewSceneConfig(string file, string json_str)
    {
        object parse = MiniJSON.Json.Deserialize(json_str);

        SceneConfig config = new SceneConfig();

        JsonObject _jsObj = new JsonObject(parse);
        // id is read as an int. The three lists are filled into the collections that SceneConfig
        // already created.
        config.id = (int)_jsObj.GetField<int>("id");
        _jsObj.GetListField<RegionDef>("PosZone", config.PosZone);
        _jsObj.GetListField<PatrolPathDef>("GlobalPatrol", config.GlobalPatrol);
        _jsObj.GetListField<NpcDef>("NpcSet", config.NpcSet);

        // Dictionary.Add throws on a key that is already present, so each block name can be stored
        // only once per manager.
        m_SceneConfig.Add(file, config);
    }

    public SceneConfig GetSceneConfig(int mapID)
    {
        MapData data = RCD.MapData((uint)mapID);
        if (data == null)
            return null;

        SceneConfig config = null;
        // Replace removes every ".xml" in the path, so "scene_1.xml" looks up the key "scene_1". A
        // missing key leaves config null.
        m_SceneConfig.TryGetValue(data.NpcConfigFilePath.Replace(".xml", ""), out config);
        return config;
    }

}
