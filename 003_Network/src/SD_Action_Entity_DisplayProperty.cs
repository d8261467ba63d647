/*
 * Changes the look of the actor's existing entity in one instantaneous step. The entity's Role
 * picks the branch: warriors and rabbis get ClothID and MainWeaponID from their own field pair,
 * and any other role gets ModelName from display info m_DisplayId. It exits quietly if the actor
 * is not an entity actor or has no component.
 */
using System;
using UnityEngine;

public class SD_Action_Entity_DisplayProperty : SD_Action_EntityBase
{
    //- 如果不是玩家： 只会改变 Model Name 模型的名字（装备id不需要设置）
    //- Role = Warrior 会修改 Cloth 和 MainWeapon 
    //- Role = Rabbi 会修改 Cloth 和 MainWeapon (并且 Rabbi 不支持修改 OffWeapon )
    
    public int m_DisplayId;
    public int m_Cloth_Warrior;
    public int m_Weapon_Warrior;

    public int m_Cloth_Rabbi;
    public int m_Weapon_Rabbi;

    public override void start()
    {
        base.start();
        // Zero duration makes the change instantaneous.
        Duration =  0 ;
        SD_Actor_Entity aEntityActor = (Actor as SD_Actor_Entity);
        if(aEntityActor == null )
           return ;

        EntityBaseComponent comp = aEntityActor.getEntity();
        if(null == comp)
            return;
        
        // A missing Role property yields Role_Num, which lands in the model-name branch.
        Role role = comp.GetValueT<Role>("Role" , Role.Role_Num);
        if (Role.Role_Warrior == role)
        {
            comp.SetValueT<uint>("ClothID" , (uint)m_Cloth_Warrior);
            comp.SetValueT<uint>("MainWeaponID" , (uint)m_Weapon_Warrior);
        }
        else if (Role.Role_Rabbi == role)
        {
            comp.SetValueT<uint>("ClothID" , (uint)m_Cloth_Rabbi);
            comp.SetValueT<uint>("MainWeaponID" , (uint)m_Weapon_Rabbi);
        }
        else
        {
            // The model name changes only if lookup succeeds and the name is non-empty; otherwise
            // the appearance is unchanged.
            EntityDisplayInfo resInfo = RCD.EntityDisplayInfo(m_DisplayId);
            if (resInfo != null && !String.IsNullOrEmpty(resInfo.ModelName))
            {
                comp.SetValueT<string>("ModelName" , resInfo.ModelName);
            }
           
        }
    }

    public override string GetToolTips()
    {
        return base.GetToolTips() + "\n 修改角色外形";
    }
}
