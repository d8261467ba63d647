using System;

/// <summary>
/// 单机模拟登录选择的角色
/// </summary>
class SinglePlayerData
{
    /// <summary>
    /// Rows come from SinglePlayerData.json. charid is the key matched when a character is
    /// selected.
    /// </summary>
    public UInt32 charid = 0;					//角色唯一ID标识
    public string name = "";					//角色名字
    public byte role = 0;						//角色职业
    public byte sex = 0;						//角色性别
    public UInt16 clothid = 0;
    public UInt16 weaponid = 0;				    //武器ID
    public UInt16 level = 0;					//等级
    public UInt16 mapid = 0;					//场景地图
    public int x = 0;
    public int y = 0;
    public int z = 0;
}
