/*
 * Display settings for a scene entity, stored as plain fields. The only logic turns the rim colour
 * string into an engine Color each time it is read.
 */
using UnityEngine;

// 场景Npc的显示信息
public class EntityDisplayInfo
{
    //实体配置表索引
    public int id = 0;

    //配置数据  
    public string Name = "";
    public string Map = "";
    public string Use = "";
    public string ModelName = "";
    public float Scale = 1.0f;
    public float WeaponScale = 1.0f;
    public float BoundingVolumeX = 1.0f;
    public float BoundingVolumeY = 1.0f;
    public float BoundingVolumeZ = 1.0f;
    public string ZhuShi = "";
    public string IconImageset = "";
    public string IconImage = "";
    public string Descripe = "";

    //描边颜色组
    //宽度
    public float RimWidth = 0.0f;
    //颜色
    public string RimColor = "";
    /// <summary>
    /// The colour is parsed again on every get, and the RimColor string stays the stored value.
    /// </summary>
    public Color RimColorColor { get { return CoreStringTools.StringToEngineColor(RimColor); } }
    //闪烁周期
    public float RimBlinkPeriod = 0.0f;
    //饱和度
    public string RimIntensity = "";

    public uint BodyLevel = 0;
    /// <summary>
    /// Always returns 3 and does not read BodyLevel.
    /// </summary>
    public static int MAX_BODY_LEVEL { get { return 3; } }

    public int SoundData;
}
