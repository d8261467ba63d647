/*
 * Works out and applies the player's MoveSpeed and sends movement commands. serverCtrlMove marks a
 * move as server-controlled by adding EMS_SERVERCTRL to the move flag, and stores its speed. While
 * that flag is set, setupMoveSpeed uses the stored speed. Otherwise it builds the speed from the
 * current dragon soul or the base attribute table, then applies buffs. When the entity's
 * ServerControlMoveFinished event or the global RunHandler_Enter event fires, reset clears the
 * flag and the stored speed and goes back to the normal speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//角色移动逻辑

namespace PlayerLogic
{
    public class ServerPlayerLogic_Move : ServerPlayerLogic
    {
        public ServerPlayerLogic_Move(EntityPlayerServerLogicComponent player)
            : base(player)
        {
            m_transComp = m_Player.GetComponent<EntityTransComponent>();

            m_Player.RegisterEvent((int)EntityEvent.ServerControlMoveFinished, OnServerCtrlMoveArrived);
            UtilGlobalEvent._RegisterEvent((int)GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
            // reset runs last, after the component lookup and the subscriptions, so the starting
            // MoveSpeed is computed with the move flag cleared.
            reset();
        }

        private void OnRunHandlerEnter(object arg)
        {
            OnServerCtrlMoveArrived(null);
        }

        public override void destroy()
        {
            base.destroy();
            UtilGlobalEvent._UnregisterEvent( (int)GlobalEvent.RunHandler_Enter, OnRunHandlerEnter );
            m_Player.UnregisterEvent((int)EntityEvent.ServerControlMoveFinished, OnServerCtrlMoveArrived);
        }

		/// <summary>
		/// path must not be empty, since only its last point is sent as the destination. An empty
		/// list makes the index throw.
		/// </summary>
		public void serverCtrlMove( List<Vector3> path,uint flag,UInt16 speed )
        {
            m_ServerCtrlSpeed = ConfigUtil.ConfigToUnity3DSpeed(speed);

            //加上标记 方便判断是否在服务器控制寻路
            uint realMoveFlag = flag | (uint)EMOVE_STATUS.EMS_SERVERCTRL;

            PlayerMoveMentClientCmd cmd = new PlayerMoveMentClientCmd();
			cmd.pid = EntityUtil.GetEntityId(m_Player.EntityID);
            cmd.flag = realMoveFlag;
			cmd.pos.XYZ = path[path.Count - 1];
            cmd.dir = 0;

            // The flag must be set before setupMoveSpeed runs, so that it takes the
            // server-controlled branch and uses m_ServerCtrlSpeed.
            EntityUtil.SetMoveFlag(m_Player, cmd.flag);
            setupMoveSpeed();
            m_Player.TriggerEvent((int)EntityEvent.PlayerMoveSyncMsg, cmd);
        }

        public void setupMoveSpeed()
        {
            //服务器控制寻路走路
            if (EntityUtil.HasMoveFlag(m_Player, (uint)EMOVE_STATUS.EMS_SERVERCTRL))
            {
                m_Player.SetValueT("MoveSpeed", m_ServerCtrlSpeed);
                return;
            }

            GamePlayerDragonSoulComponent drag = m_Player.GetComponent<GamePlayerDragonSoulComponent>();

            int moveSpeed = 0;
            if (null != drag)
            {
                GameDragonSoul ds = drag.getCurDragonSoul();
                if (ds != null)
                {
                    moveSpeed = (int)ds.getSpeed();
                }
            }

            // A soul speed of 0, or no soul at all, falls back to the role, sex and level table.
            // If no table row is found, MoveSpeed is left unchanged.
            if (moveSpeed == 0)
            {
                uint level = m_Player.GetValueT<uint>( "Level", 0 );
                uint role = (uint)m_Player.GetValueT<Role>("Role", Role.Role_Warrior);
                uint sex = (uint)m_Player.GetValueT<Sex>("Sex", Sex.Sex_Num);

                InitAttributeEntry rcd = RCD.InitAttributeEntry(role, sex, level);

                if (rcd == null)
                    return;

                moveSpeed = (int)rcd.Speed;
            }

			int moveSpeedFixed = 0;
			int moveSpeedPercentFixed = 0;

			EntityClientBuffStatusContainer container = m_Player.GetComponent<EntityClientBuffStatusContainer>();
			if( null != container )
			{
				moveSpeedFixed = (int)(container.getValueByType( SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddValue ) -
					 					container.getValueByType( SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubValue ));
				moveSpeedPercentFixed = (int)(container.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.AddPercent) - 
					container.getValueByType(SkillElementProperty.MoveSpeed,BuffStatusChangeOp.SubPercent));
			}

			// Flat buff changes are added first, then the net percent is applied. For example,
			// base 300 with +20 and -10 flat and +25% and -5% gives 310 * 1.2 = 372. A negative
			// result is clamped to 0.
			int newMoveSpeed =(int) ( ( moveSpeed + moveSpeedFixed ) * ( 1.0f + moveSpeedPercentFixed / 100.0f) );

			if( newMoveSpeed < 0 )
				newMoveSpeed = 0;

			m_Player.SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(newMoveSpeed));
        }

        //点击地面走向目的地
        public void goTo(UnityEngine.Vector3 pos)
        {
			//死亡状态的话 先不让他移动
            if (m_Player.GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_MAX) == SceneEntryState.SceneEntryState_Normal)
            {
                ShiftSkillClientCmd cmd = new ShiftSkillClientCmd();
                cmd.target.FromEntityID(m_Player.EntityID);
                cmd.pos.XYZ = pos;
                // The command carries the current yaw converted to config units, along with the
                // target position.
                cmd.dir = (UInt16)ConfigUtil.EulerAngleToConfig(m_Player.transform.rotation.eulerAngles.y);
				TSingleton<Network.MsgDataHolder.SkillCommandMsg>.Me.OnShfitSkillClientCmd1(cmd);
            }
        }

        private void OnServerCtrlMoveArrived(object arg)
        {
            reset();
        }

        private void reset()
        {
            m_Player.GetValueT<uint>("MoveFlag", 0);
            // The flag is cleared before setupMoveSpeed so that it leaves the server-controlled
            // branch.
            m_Player.SetValueT<uint>("MoveFlag", 0);
            m_ServerCtrlSpeed = 0;
            setupMoveSpeed();
        }

        protected float m_OldMoveSpeed;
        protected EntityTransComponent m_transComp;

		/// <summary>
		/// The constructor's reset sets this to 0, so 100f only applies before that call.
		/// </summary>
		public float m_ServerCtrlSpeed = 100f;
    }
}
