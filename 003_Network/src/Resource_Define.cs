using UnityEngine;

/// <summary>
/// Values start at zero, so Item_Attribute_N has the value N-1 and Item_Attribute_36 is 35.
/// Inserting or reordering an entry shifts every later value.
/// </summary>
public enum enumItemAttribute
{
    Item_Attribute_1 = 0, //力量增加
    Item_Attribute_2, //智慧增加
    Item_Attribute_3, //敏捷增加
    Item_Attribute_4, //精神增加
    Item_Attribute_5, //最大气血增加
    Item_Attribute_6, //最大魔法增加
    Item_Attribute_7, //外杀攻击增加
    Item_Attribute_8, //内杀攻击增加
    Item_Attribute_9, //外杀防御增加
    Item_Attribute_10,    //内杀防御增加
    Item_Attribute_11,//外杀攻击最小上限增加
    Item_Attribute_12,//内杀攻击最小上限增加
    Item_Attribute_13,//外杀攻击最大上限上限增加
    Item_Attribute_14,//内杀攻击最大上限上限增加
    Item_Attribute_15,//外杀几率增加
    Item_Attribute_16,//内杀几率增加
    Item_Attribute_17,//外杀伤害增加
    Item_Attribute_18,//内依赖伤害增加
    Item_Attribute_19,//气血回复速度
    Item_Attribute_20,//魔法回复速度
    Item_Attribute_21,//移动速度
    Item_Attribute_22,//挖矿
    Item_Attribute_23,//采药加成
    Item_Attribute_24,//挖矿次数上限
    Item_Attribute_25,//挖矿持久消耗
    Item_Attribute_26,//采药持久消耗
    Item_Attribute_27,//战斗中回蓝
    Item_Attribute_28,//战斗中回篮
    Item_Attribute_29,//吸血
    Item_Attribute_30,//吸魔法
    Item_Attribute_31,//保护金钱
    Item_Attribute_32,//持久消耗
    Item_Attribute_33,//保护经验
    Item_Attribute_34,//死亡惩罚
    Item_Attribute_35,//恢复血量
    Item_Attribute_36,//恢复魔法
    /// <summary>
    /// This is implicitly 36, the number of attributes, so it works as an array length or loop
    /// bound. Keep it last.
    /// </summary>
    Item_Attribute_Max,//最大属性条数
}

/// <summary>
/// Result codes 0 to 7 for a pickup attempt.
/// </summary>
enum enumPickItem
{
    PickItem_ok               =   0 ,          //拾起物品可以        
    PickItem_LostNoExist      =   1 ,          //拾起物品已不存在    
    PickItem_ItemNoExist      =   2 ,          //物品不存在  
    PickItem_NoRight          =   3 ,          //无拾取权力   
    PickItem_NeedLeaderDst    =   4 ,          //需要队长分发    
    PickItem_IsOverTime       =   5 ,          //物品超时        
    PickItem_Distributed      =   6 ,          //物品已被分发    
    PickItem_OtherError       =   7 ,          //其他错误        
    /// <summary>
    /// This is implicitly 8, one past the last result. Keep it last so it stays equal to the count.
    /// </summary>
    PickItem_Num                  ,            //拾取逻辑数量 
}
