/*
 * Runs an NPC's AI as a table-driven state machine ticked by a repeating 0.1-second global timer.
 * The constructor reads the NPC's property row by its "LogicID", builds one AIState per state key
 * of that row's AI table through NpcAiStateCreator, and enters the table's initial state. Each
 * tick first refreshes enemy distances and may search for enemies, then runs the current state's
 * UpdateState, but no more often than the update interval allows. SendEvent asks the table for the
 * next state and switches to it, and the "NpcAiPause" property removes or re-adds the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NpcLogic
{
    public class ServerNpcLogic_AIStateMachine : ServerNpcLogic, IAIStateMachine
    {
        //逻辑更新开关
        private Boolean m_AiPause = false;
        //logic table
        private int m_NpcId;
        private AIStateTable AiStateTable;
        private Dictionary<AIStateEnum, AIState> AiStateList = new Dictionary<AIStateEnum, AIState>();
        private AIState currentState = null;
        private AIStateEnum previousState = AIStateEnum.AS_NULL;
        private float m_LastAiUpdateTime = 0f;
        /// <summary>
        /// Minimum gap between two current-state updates in milliseconds; UpdateState multiplies it
        /// by 0.001, so 100 means 0.1 seconds.
        /// </summary>
        private int m_AiUpdateInterval = 100;
        // 建立状态机 -----------------------------------------------------
        public ServerNpcLogic_AIStateMachine(EntityNpcServerLogicComponent npc)
            : base(npc)
        {
            NpcProperty np = RCD.NpcProperty((int)m_Npc.GetValueT<uint>("LogicID", 0));
            m_NpcId = np.id;
            SetStateTable(AIStateTable.GetStateTable(np.Ai));

            TSingletonX<UtilGlobalTimer>.Me.AddTimer(0.1f, OnEntityTimer_100ms, true);

            m_Npc.ConnectProperty("NpcAiPause", OnNpcAiPauseChanged);
            // Applies the property's current value right away, so an NPC created paused has the
            // timer removed again and, if alive, gets the pause event.
            OnNpcAiPauseChanged("NpcAiPause", false, m_Npc.GetValueT<bool>("NpcAiPause", false));
        }

        public override void destroy()
        {
            // The timer and the property handler are both removed before base.destroy, so neither
            // calls back into a destroyed logic.
            UtilGlobalTimer._RemoveTimer(OnEntityTimer_100ms);
            m_Npc.DisconnectProperty("NpcAiPause", OnNpcAiPauseChanged);
            base.destroy();
        }

        void OnNpcAiPauseChanged(string property, object oldVal, object newVal)
        {
            m_AiPause = (bool)newVal;
            if (m_AiPause)
            {
                // Removing the timer stops both FindEnemy and UpdateState until the pause is
                // lifted.
                UtilGlobalTimer._RemoveTimer(OnEntityTimer_100ms);
                //AI更新暂停时候的逻辑处理
                if (!m_Npc.HasEntityState(EntityStateIndex.ES_DEAD)) m_Npc.TriggerEvent((int)EntityEvent.ServerNpc_PauseAi, null);
            }
            else
            {
                UtilGlobalTimer._AddTimer(0.1f, OnEntityTimer_100ms, true);
            }
        }

        void OnEntityTimer_100ms()
        {
            // Runs before UpdateState so the state update sees enemy distances and targets
            // refreshed in the same tick.
            FindEnemy();
            //定时更新状态机状态
            UpdateState();
        }

        //当前巡逻/随机移动/警卫状态下依然可以找敌人
        private void FindEnemy()
        {
            if (m_AiPause)
            {
                return;
            }
            //is death 
            if (m_Npc.HasEntityState(EntityStateIndex.ES_DEAD))
            {
                return;
            }
            // calcEnemyDist runs on every unpaused tick of a living NPC, even when findEnemy is
            // skipped below.
            EntityEnemyManagerComponent our_enemy = m_Npc.GetComponent<EntityEnemyManagerComponent>();
            // 重置敌人距离
            our_enemy.calcEnemyDist();
            AIState curState = CurrentState;
            if (curState == null)
                return;

            int curAITableID = CurrentTableId;
            AIStateEnum curAIState = curState.GetStateType();

            // Active enemy search happens only for tables 1 and 2 and only in the roaming states
            // listed; in any other table or state, only distances are recalculated.
            if (curAITableID == 1
                   || curAITableID == 2)
            {
                if (AIStateEnum.AS_MOVE_RANDOM == curAIState
                    || AIStateEnum.AS_PATROL == curAIState
                    || AIStateEnum.AS_GUARD == curAIState
                    || AIStateEnum.AS_MOVE_FOLLOW == curAIState
                    || AIStateEnum.AS_ESCORT == curAIState
                    || AIStateEnum.AS_BACK_ESCORT == curAIState)
                {
                    our_enemy.findEnemy();
                }
            }
        }


        //清除Ai数据---------------------------------------------------
        private void clearAiState()
        {
            // Also exits the current state and resets the interval to 100, so changing the table
            // drops any interval set through UpdateInterval.
            AiStateList.Clear();
            AiStateTable = null;
            if (currentState != null)
            {
                currentState.ExitState();
            }
            currentState = null;
            previousState = AIStateEnum.AS_NULL;
            m_LastAiUpdateTime = 0;
            m_AiUpdateInterval = 100;
        }

        //状态机数据---------------------------------------------------

        public int CurrentTableId
        {
            get
            {
                if (AiStateTable != null)
                {
                    return AiStateTable.id;
                }
                return -1;
            }
        }
        public AIState CurrentState
        {
            get { return currentState; }
        }

        //切换当前状态
        public void SetCurrentState(AIStateEnum curState)
        {
            // An unknown state is ignored and the current state stays active.
            if (!AiStateList.ContainsKey(curState))
            {
                return;
            }

            if (currentState != null)
            {
                AIState oldState = currentState;
                // Cleared before ExitState, so anything reading CurrentState during the exit
                // callback sees null.
                currentState = null;
                oldState.ExitState();
                previousState = oldState.GetStateType();
            }
            else
            {
                previousState = AIStateEnum.AS_NULL;
            }

            currentState = null;
            if (curState != AIStateEnum.AS_NULL)
            {
                AiStateList.TryGetValue(curState, out currentState);
            }
            
            if (currentState != null)
            {
                currentState.EnterState();
            }
        }
        
        public AIStateEnum PreviousState
        {
            get { return previousState; }
        }
        public void SetStateTable(AIStateTable table)
        {
            clearAiState();
            AiStateTable = table;
            if (AiStateTable == null)
            {
                return;
            }
            //把AI表所有状态预先设置
            foreach (AIStateEnum AI_State_type in table.transmit.Keys)
            {
                //为了保证解耦，使用单独的函数/类集作为状态的工厂
                AIState AI_state = NpcAiStateCreator.CreateByType(this, AI_State_type);
                // The factory can return null for a type it does not build; such states are left
                // out, and SetCurrentState then refuses to switch to them.
                if (AI_state != null)
                {
                    AiStateList.Add(AI_State_type, AI_state);
                }
            }

            // The initial state need not be a key of the transition table, so it is created here
            // if still missing.
            if (!AiStateList.ContainsKey(table.initstate))
            {
                //为了保证解耦，使用单独的函数/类集作为状态的工厂
                AIState AI_init_state = NpcAiStateCreator.CreateByType(this, table.initstate);
                if (AI_init_state != null)
                {
                    AiStateList.Add(table.initstate, AI_init_state);
                }
            }

            //设置当前状态为初始状态
            SetCurrentState(table.initstate);
            // Starts the interval clock now, so the first UpdateState runs a full interval after
            // the table is set.
            m_LastAiUpdateTime = Time.realtimeSinceStartup;
        }

        //定时更新状态(执行当前AI状态的UpdateState())
        public void UpdateState()
        {
            if (m_AiPause)
            {
                return;
            }

            //强制的AI位移不受AI控制
            //1.如果是击飞停滞状态，AI也停滞（null）
            if (EntityUtil.HasMoveFlag(m_Npc, (uint)MoveStatus.MOVE_STATUS_TOSS))
            {
                return;
            }

            // 关闭的机关不受AI控制
            if (NpcType.NpcType_Organ == m_Npc.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX)
              && 0 == m_Npc.GetValueT<uint>("OgranState", 0))
            {
                return;
            }

            if (currentState == null) return;

            float curTime = Time.realtimeSinceStartup;
            // Example: interval 100 and last update at 5.0 s means the next update runs at the
            // first tick at or after 5.1 s.
            if (curTime < m_LastAiUpdateTime + 0.001f * m_AiUpdateInterval)
            {
                return;
            }
            m_LastAiUpdateTime = curTime;
            //定时更新状态
            AIState CurrentState = currentState;
            {
                CurrentState.UpdateState();
            }
        }
        
        //状态转换
        public void SendEvent(AIEventEnum evt)
        {
            if (AiStateTable == null)
            {
                SetCurrentState(AIStateEnum.AS_NULL);
                return;
            }
            AIStateEnum nextState = AIStateEnum.AS_NULL;
            
            AIStateEnum curState = AIStateEnum.AS_NULL;
            if (currentState != null)
            {
                curState = currentState.GetStateType();
            }
            nextState = AiStateTable.GetNextState(curState, evt);
            // With no change of state, nothing is exited or re-entered.
            if (curState == nextState)
            {
                return;
            }
            SetCurrentState(nextState);

            // Logs only when the machine ends up with no current state after the event.
            if (currentState == null)
            {
                Debug.LogError("Change State Null : " + curState.ToString() + " -- " + evt.ToString() + " --> " + nextState.ToString() + " , Table Id := " + AiStateTable.id);
            }
        }
        /// <summary>
        /// 返回挂接的NPC实体
        /// </summary>
        public EntityNpcServerLogicComponent Entity
        {
            get { return m_Npc; }
        }

        public int UpdateInterval
        {
            get { return m_AiUpdateInterval; }
            set
            {
                m_AiUpdateInterval = value;
                // Restarts the wait from now, so a new interval counts from the moment it is set.
                m_LastAiUpdateTime = Time.realtimeSinceStartup;
            }
        }
    }
}
