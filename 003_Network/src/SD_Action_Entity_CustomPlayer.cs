using UnityEngine;


//为了让表现制作人员调试技能创建的。
//直接使用 种类 + 款式 的连续代号结构，来计算出现条角色模型的ResourcesName。有限度的定制PC
public class SD_Action_Entity_CustomPlayer : SD_Action_EntityBase, ISD_Action_Entity_Path_Tracker
{
    // 职业： 目前只有2中，战士和牧师
    // 性别： 实际上 需要而且 仅仅需要 [种类+款式] ,就可以推算出来 性别,性格,职业 是否为默认旧服装。 除了 [种类+款式] 其他字段都是 附属结果！
    // 款式: 职业 服装 
    // 强化：显示哪个武器

    public Role m_Role =Role.Role_Warrior;

    //可以使用：[btnReadExced][下拉框]自动读表。
    public int m_ClothId;
    public int m_MainWeaponId;

    //下面字段,用于创建的时候给服务器传递参数. 
    // 来自 sc_player[new] 字段[Role＿init_X,Role＿init_z] 和 字段[facedir]
    public Vector3 EntityPosition;  //如果定时夹的是 NPC 或者 怪物的话，那么这个字段 是被配置表 服务器出生点覆盖掉的。
    public float FaceAngle;
    public bool WeaponFightState;

    /// <summary>
    /// Requires Actor to be an SD_Actor_Entity. Unlike the main-player copy, position and facing go
    /// only through entity properties.
    /// </summary>
    public override void start()
    {
        base.start();
        SD_Actor_Entity aEntityActor = (Actor as SD_Actor_Entity);
        // The model is chosen from the role, cloth id and main weapon id together.
        aEntityActor.CreateByCustomPlayer(m_Role , m_ClothId , m_MainWeaponId);

        EntityBaseComponent comp = aEntityActor.getEntity();
        if (comp)
        {
            comp.SetAddProperty("RolePos", EntityPosition);
            comp.SetAddProperty("Direction", FaceAngle);
            // WeaponFightState maps to weapon state 1 when true and 0 when false.
            comp.SetValueT<PlayerWeaponState>("WeaponState", (PlayerWeaponState)((uint)(WeaponFightState ? 1 : 0)));
        }
    }

    public override void OnGUI()
    {
    }

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        Gizmos.DrawWireCube(EntityPosition + Vector3.up, new Vector3(0.6f, 2.0f, 0.6f));

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(EntityPosition, 0.2f);
    }

    #region ISD_Action_Entity_Path_Tracker

    public Vector3 getStartPoint()
    {
        return EntityPosition;
    }

    public Vector3 getEndPoint()
    {
        return EntityPosition;
    }

    #endregion

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 创建定制玩家角色" ;
    }
}
