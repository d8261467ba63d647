/*
 * Defines two table rows, one for scene sounds and one for scene effects, that share the same map
 * filter. The filter is a '|'-separated include list, a '|'-separated exclude list and an all-maps
 * flag. CanPlayInMap checks the include list first, then the exclude list, then falls back to
 * ExistInAllMap. Each list string is parsed into a cached List<uint> on the first check and is not
 * parsed again. XYZ and Euler only pack the separate float fields into a Vector3 and unpack them
 * back.
 */
using System.Collections.Generic;

public class SceneSoundConfig
{
    public uint     Id;
    public string   Desc = "";
    public string   SceneName = "";
    public bool     ExistInAllMap;
    public string   ExistInMapIdList = "";
    public string   NotExistInMapIdList = "";
    public string   SoundList = "";
    public float    Volume = 1.0f;
    public float    MinDistance = 10f;
    public float    MaxDistance = 50f;
    public float    X;
    public float    Y;
    public float    Z;
    /// <summary>
    /// Builds a new Vector3 on each read. Setting it writes the three components back into X, Y and
    /// Z, which remain the stored values.
    /// </summary>
    public UnityEngine.Vector3 XYZ
    {
        get
        {
            return new UnityEngine.Vector3(X, Y, Z);
        }
        set
        {
            X = value.x;
            Y = value.y;
            Z = value.z;
        }
    }
    public bool     Loop;
    public float    MinInterval = -1;
    public float    MaxInterval = -1;
    public float    DelayTime;

    /// <summary>
    /// Filled from ExistInMapIdList on first use. After that, edits to the string have no effect.
    /// </summary>
    List<uint>      _exist_in_map_id_list = null;
    /// <summary>
    /// Filled from NotExistInMapIdList on first use, with the same once-only parse.
    /// </summary>
    List<uint>      _not_exist_in_map_id_list = null;
    public bool IsInMap(uint map_id)
    {
        if (null == _exist_in_map_id_list)
        {
            _exist_in_map_id_list = new List<uint>();
            _exist_in_map_id_list.AddRange(CoreStringTools.StringToUInts(ExistInMapIdList, '|'));
        }
        return _exist_in_map_id_list.Contains(map_id);
    }

    public bool IsNotInMap(uint map_id)
    {
        if (null == _not_exist_in_map_id_list)
        {
            _not_exist_in_map_id_list = new List<uint>();
            _not_exist_in_map_id_list.AddRange(CoreStringTools.StringToUInts(NotExistInMapIdList, '|'));
        }
        return _not_exist_in_map_id_list.Contains(map_id);
    }

    /// <summary>
    /// Inclusion wins over exclusion. With ExistInMapIdList "3|7", NotExistInMapIdList "7" and
    /// ExistInAllMap false, map 7 gives true and map 9 gives false. If ExistInAllMap is true, map 9
    /// gives true.
    /// </summary>
    public bool CanPlayInMap(uint map_id)
    {
        if (IsInMap(map_id))
        {
            return true;
        }

        if (IsNotInMap(map_id))
        {
            return false;
        }

        // Only maps named in neither list reach this fallback, so an empty pair of lists leaves
        // the answer to this flag alone.
        return ExistInAllMap;
    }
}

public class SceneEffectConfig
{
    public uint     Id;
    public string   Desc = "";
    public string   SceneName = "";
    public bool     ExistInAllMap;
    public string   ExistInMapIdList = "";
    public string   NotExistInMapIdList = "";
    public float    Scale = 1f;
    public string   EffectList = "";
    public float    X;
    public float    Y;
    public float    Z;
    public UnityEngine.Vector3 XYZ
    {
        get
        {
            return new UnityEngine.Vector3(X, Y, Z);
        }
        set
        {
            X = value.x;
            Y = value.y;
            Z = value.z;
        }
    }
    public float    RX;
    public float    RY;
    public float    RZ;
    /// <summary>
    /// Packs RX, RY and RZ as Euler angles into a new Vector3. The setter stores the components
    /// back into those fields.
    /// </summary>
    public UnityEngine.Vector3 Euler
    {
        get
        {
            return new UnityEngine.Vector3(RX, RY, RZ);
        }
        set
        {
            RX = value.x;
            RY = value.y;
            RZ = value.z;
        }
    }
    public float    MinInterval = -1;
    public float    MaxInterval = -1;
    public float    DelayTime;


    List<uint> _exist_in_map_id_list = null;
    List<uint> _not_exist_in_map_id_list = null;
    /// <summary>
    /// Uses the same lazy parse and lookup as SceneSoundConfig.IsInMap. Each instance keeps its own
    /// cache.
    /// </summary>
    public bool IsInMap(uint map_id)
    {
        if (null == _exist_in_map_id_list)
        {
            _exist_in_map_id_list = new List<uint>();
            _exist_in_map_id_list.AddRange(CoreStringTools.StringToUInts(ExistInMapIdList, '|'));
        }
        return _exist_in_map_id_list.Contains(map_id);
    }

    public bool IsNotInMap(uint map_id)
    {
        if (null == _not_exist_in_map_id_list)
        {
            _not_exist_in_map_id_list = new List<uint>();
            _not_exist_in_map_id_list.AddRange(CoreStringTools.StringToUInts(NotExistInMapIdList, '|'));
        }
        return _not_exist_in_map_id_list.Contains(map_id);
    }

    /// <summary>
    /// Follows the same order as SceneSoundConfig.CanPlayInMap: include list, then exclude list,
    /// then ExistInAllMap.
    /// </summary>
    public bool CanPlayInMap(uint map_id)
    {
        if (IsInMap(map_id))
        {
            return true;
        }

        if (IsNotInMap(map_id))
        {
            return false;
        }

        return ExistInAllMap;
    }
}
