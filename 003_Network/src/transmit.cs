/*
 * Models teleport configuration. from_transmit_region rows describe jump areas with entry limits
 * and a list of target region ids, and to_transmit_region rows describe destination areas.
 * transmit keeps both in dictionaries keyed by int. Both region types store server coordinates in
 * integer fields and convert them to a Unity vector on demand through ConfigUtil. transmit fills
 * its dictionaries from JSON text and can serialize itself back to JSON text or to a file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using MiniJSON;

/// <summary>
/// 跳转点（基础地图跳转连接）
/// </summary>
public class from_transmit_region
{
    public int id;              // 区域ID
    public ushort mapid;        // 地图ID
    public int x;               // X坐标（服务端坐标）
    public int y;               // Y坐标（服务端坐标）
    public int z;               // Z坐标（服务端坐标）
    public uint radius;         // 半径范围（服务端坐标）
    public ushort from_country = 0; // 始发国家势力限制
    public ushort min_level = 0;    // 等级限制
    public ushort quest     = 0;    // 必须接了的任务ID
    public byte   step;             // 任务该处于的状态
    public string desc      = "";   //转区描述
    public string to_region = "";   //跳转目标区域，可添加多个区域

    Vector3 m_xyz = Vector3.zero;
    List<int> m_to_region = new List<int>();

    /// <summary>
    /// Converted from x, y and z on first read and cached. A zero vector counts as not yet
    /// converted, so a position that converts to zero is converted again on every read. Setting it
    /// updates both the cache and the integer fields.
    /// </summary>
    public Vector3 XYZ
    {
        get
        {
            if (m_xyz == Vector3.zero)
            {
                m_xyz = ConfigUtil.ConfigToUnity3DVector(x, y, z);
            }
            return m_xyz;
        }
        set
        {
            m_xyz = value;
            ConfigUtil.Unity3DVectorToConfig(m_xyz, out x, out y, out z);
        }
    }

    public List<int> ToRegion
    {
        get
        {
            // Parses the '|'-separated to_region string into ids, so "12|15" gives 12 and 15.
            // While the list is still empty it is parsed again on each read.
            if (m_to_region.Count <= 0
                && "" != to_region)
            {
                m_to_region.AddRange(CoreStringTools.StringToInts(to_region, '|'));
            }
            return m_to_region;
        }
    }
}

/// <summary>
/// 传送点
/// </summary>
public class to_transmit_region
{
    public int id;    // 区域ID
    public ushort mapid;        // 地图ID
    public int x;       // X坐标（服务端坐标）
    public int y;       // Y坐标（服务端坐标）
    public int z;       // Z坐标（服务端坐标）
    public int radius;  // 半径范围（服务端坐标）
    public string desc = "";    // 配置说明

    Vector3 m_xyz = Vector3.zero;

    public Vector3 XYZ
    {
        get
        {
            // Uses the same cached conversion as from_transmit_region.XYZ, with zero again meaning
            // not yet converted.
            if (m_xyz == Vector3.zero)
            {
                m_xyz = ConfigUtil.ConfigToUnity3DVector(x, y, z);
            }
            return m_xyz;
        }
        set
        {
            m_xyz = value;
            ConfigUtil.Unity3DVectorToConfig(m_xyz, out x, out y, out z);
        }
    }
}

/// <summary>
/// 传送点配置数据库
/// </summary>
public class transmit
{
    public Dictionary<int, to_transmit_region> ToTransmitRegion = new Dictionary<int, to_transmit_region>();
    public Dictionary<int, from_transmit_region> FromTransmitRegion = new Dictionary<int, from_transmit_region>();

    /// <summary>
    /// Returns an empty string on success. If deserializing or filling either dictionary throws, it
    /// returns the exception message.
    /// </summary>
    public string load_json(string content)
    {
        try
        {
            JsonObject json = new JsonObject(Json.Deserialize(content));
            json.GetDictField<int, to_transmit_region>("ToTransmitRegion", this.ToTransmitRegion);
            json.GetDictField<int, from_transmit_region>("FromTransmitRegion", this.FromTransmitRegion);
        }
        catch (Exception e)
        {
            return e.Message;
        }

        return "";
    }

    /// <summary>
    /// 保存json文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public string save_json(string path)
    {
        // Writes the to_json text to path and returns whatever IOUtil.SaveContent returns.
        return IOUtil.SaveContent(path, to_json());
    }

    /// <summary>
    /// 保存成json字符串
    /// </summary>
    /// <returns></returns>
    public string to_json()
    {
        JsonSerializer json = new JsonSerializer();
        // Serializes this object's members into the serializer through JsonUtil, then renders the
        // result as text.
        JsonUtil.SerializeClass(this, "", json);
        return json.ToJsonString();
    }
}
