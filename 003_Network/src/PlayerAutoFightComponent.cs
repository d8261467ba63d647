/*
 * Auto-fight variant for a robot-driven player. It searches players, monsters and special monsters
 * from initialization and turns auto-fight on 2 seconds after a robot instance-entry event.
 * Casting, transformation and big skills act through entity events and robot components rather
 * than UI.
 */
using UnityEngine;

public class PlayerAutoFightComponent : PlayerAutoFightBaseComponent
{
    public const float DelayAutoFight = 2;
    public override void OnInit()
    {
        base.OnInit();
        m_CanSerchType = (uint)(SearchTargetType.AttackTargetType_Player | SearchTargetType.AttackTargetType_Monster | SearchTargetType.AttackTargetType_SpecialMonster);
        RegisterEvent((int)EntityEvent.OnRobotEnterInstance, OnGameInstanceEnter);
    }

    void OnGameInstanceEnter(object arg)
    {
        // The one-shot timer delays StartAutoFight by DelayAutoFight seconds.
        UtilGlobalTimer._AddOnceTimer(DelayAutoFight, delegate { StartAutoFight();	}, true);
    }

    protected override void CastSkill(ushort id)
    {
        int idx = 0;
        if (!CheckCastSkill(id, out idx))
        {
            return;
        }

        // Casting is a shortcut-key event on this entity, carrying the slot index from
        // CheckCastSkill.
        TriggerEvent((int)EntityEvent.OnShortCutKeyClicked, idx);
    }

    public override void TransToDragonSoul()
    {
        GamePlayerDragonSoulComponent manageComponent = GetComponent<GamePlayerDragonSoulComponent>();
        if (null != manageComponent)
        {
            // Transforms only when the dragon soul component offers a soul; 0 means none.
            ushort soulid = manageComponent.getCanTransSoul();
            if (0 != soulid)
            {
                EntityUtil.TriggerEntityEvent(EntityID, (int)EntityEvent.OnServerDragonSoulTranslate, soulid);
            }
        }
    }

    protected override void UseBigSkill()
    {
        RobotPlayerSkillComponent skillCom = GetComponent<RobotPlayerSkillComponent>();
        if (null == skillCom)
        {
            return;
        }

        DragonSoulData data = null;

        RobotDragonSoulManageComponent manageComponent = GetComponent<RobotDragonSoulManageComponent>();
        if (null != manageComponent)
        {
            data = manageComponent.CurTransDragonData;
        }

        if (null == data)
        {
            return;
        }

        // Casts the big skill of the current transformation. Missing transformation data or an id
        // of 0 does nothing.
        HashKey realBigSkill = data.RealBigSkill;
        if (realBigSkill.id == 0)
        {
            return;
        }

        skillCom.CastSkill(realBigSkill.id, realBigSkill.id, 0);
    }
}
