/*
 * Runs a single-player instance that the client simulates locally, with at most one live instance
 * held in a static singleton. Create builds it from its config and Destroy tears it down.
 * activeInstance starts the run and CrossMapTree asks to move to the first map in the instance's
 * map sequence. enterScene then sets up that map's NPC spawns, plays an opening movie if there is
 * one, and moves the step from waiting to battle. loop runs each frame while the run handler is
 * active. It handles delayed map changes, movie timeouts, the time limit, each map's finish check
 * and NPC refills, and leaveScene moves to the next map or ends the run. SendInstanceEnd reports
 * the result and the recorded events to the server and moves the step to delay-close.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ServerSingleInstance
{
    public class GameInstance : GameScene
    {
        /// <summary>
        /// Seconds that CrossMapTree waits before changing maps when it is called during battle;
        /// loop performs the change once this deadline passes.
        /// </summary>
        public const float MapCrossWaitTime = 3f;
        /// <summary>
        /// Backing field for Me; Create replaces it and Destroy sets it to null.
        /// </summary>
        protected static GameInstance _Me;
        public InstanceEntry m_InstanceEntry;
        protected int m_InstanceId;
        /// <summary>
        /// Current stage. SendInstanceEnd and ServerDelayClose compare steps with &gt;=, so enum
        /// order matters: DELAY_CLOSE_FB_STEP and every later value count as already closing.
        /// activeInstance only proceeds from the zero value.
        /// </summary>
        protected FBStatusStep m_FbStep;
        /// <summary>
        /// realtimeSinceStartup when the instance clock started. It is 0 before the clock starts,
        /// including while an opening movie plays, and _AddInstanceEvent then counts elapsed time
        /// as zero.
        /// </summary>
        protected float m_BeginTime;
        /// <summary>
        /// Server clock value given to activeInstance; each recorded event's clock is this plus the
        /// whole seconds elapsed since m_BeginTime.
        /// </summary>
        protected uint m_ServerEnterTime;
        /// <summary>
        /// Percentages handed out in turn by IncLostPercentTable, with m_LostIndex as the cycling
        /// cursor.
        /// </summary>
        protected ushort[] LostPercentTable;
        protected int m_LostIndex;
        /// <summary>
        /// True from CrossMapTree until enterScene runs; while it is set, loop does nothing but
        /// wait for a deferred crossing.
        /// </summary>
        protected bool m_MapCrossing;
        /// <summary>
        /// Deadline for a deferred map change, or -1 when none is pending.
        /// </summary>
        protected float m_MapCrossDoneTime = -1f;
        /// <summary>
        /// Both arrays are parsed from '|'-separated config fields and indexed by
        /// m_InstanceTreeIndex; m_InstanceTree holds the scene ids in the order they are visited.
        /// </summary>
        protected int[] m_InstanceNpc;
        protected int[] m_InstanceTree;
        protected int m_InstanceTreeIndex;
        protected InstanceFinishType m_TreeFinishConditionType;
        protected int m_PlayingOperaId;
        /// <summary>
        /// Start time and timeout in seconds of the movie being played; loop force-finishes the
        /// movie once the timeout passes.
        /// </summary>
        protected float m_PlayingOperaTime;
        protected float m_PlayingOperaOuttime;
        /// <summary>
        /// For KILL_NPC_FINISH_TYPE these hold the target NPC id and the kill count needed to
        /// finish the map.
        /// </summary>
        protected int m_TreeFinishConditionParam1;
        protected int m_TreeFinishConditionParam2;
        protected int m_MinNpcNum;
        protected int m_MaxNpcNum;
        protected int m_Level;
        protected int m_OwnerLevel;
        /// <summary>
        /// Set by CheckFreshNpc when spawning is delayed; loop spawns m_NeedCreateList once this
        /// timer tests true.
        /// </summary>
        protected ServerExtension.ServerTimer m_NeedCreateTimer;
        /// <summary>
        /// Events stamped by _AddInstanceEvent and sent with the finish command.
        /// </summary>
        protected List<ClientInstanceEvent> m_InstanceEvent = new List<ClientInstanceEvent>();
        /// <summary>
        /// Kills per NPC id on the current map; initFreshNpcVec clears it for each map.
        /// </summary>
        protected Dictionary<int, int> m_KillNpc = new Dictionary<int, int>();
        public Dictionary<ushort, uint> m_DragonSoulUseTime = new Dictionary<ushort, uint>();
        protected NpcBirthDataList m_NeedCreateList = new NpcBirthDataList();
        protected NpcBirthDataList m_TriggerNpcCreateList = new NpcBirthDataList();

        public static GameInstance Me
        {
            get { return _Me; }
        }

        public int InstanceId
        {
            get { return m_InstanceId; }
        }

        public int InstanceTreeIndex
        {
            get { return m_InstanceTreeIndex; }
        }

        public FBStatusStep Step
        {
            get { return m_FbStep; }
        }

        public uint LeftTime
        {
            get
            {
                // Whole seconds elapsed are compared with the limit and the result is clamped at
                // 0. With EndTimes 300, 120 seconds passed gives 180 and 310 seconds passed gives
                // 0.
                uint passed = (uint)(Time.realtimeSinceStartup - m_BeginTime);
                if (passed >= m_InstanceEntry.EndTimes)
                    return 0;
                return m_InstanceEntry.EndTimes - passed;
            }
        }

        public uint PassedTimeSec
        {
            get { return (uint)(Time.realtimeSinceStartup - m_BeginTime); }
        }

        protected void SetInstanceId(uint id)
        {
            m_InstanceId = (int)id;
            // Loads the instance config and splits its NPC-entry and map lists; every later step
            // reads these.
            m_InstanceEntry = RCD.SelectDic<ushort, InstanceEntry>((ushort)m_InstanceId);
            m_InstanceNpc = CoreStringTools.StringToInts(m_InstanceEntry.InstanceNpc, '|');
            m_InstanceTree = CoreStringTools.StringToInts(m_InstanceEntry.TreeInstance, '|');
        }

        public static GameInstance Create(uint ins_id, ushort[] lost_percent_table)
        {
            // Any previous instance is destroyed first, so only the new one stays registered.
            if (null != Me)
                Me.Destroy();
            _Me = new GameInstance();
            Me.SetInstanceId(ins_id);
            Me.LostPercentTable = lost_percent_table;
            return Me;
        }

        /// <summary>
        /// Sends a map-change request for scene 1000 at the first region of type 1. If the scene
        /// has no config, nothing is sent. If no region matches, pos keeps its default.
        /// </summary>
        public static void ReturnToCity()
        {
            AddMapMapScreenClientCmd cmd = new AddMapMapScreenClientCmd();
            cmd.scene_id = 1000;
            SceneConfig scene_config = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)cmd.scene_id);
            if (null == scene_config)
                return;
            foreach (RegionDef region in scene_config.PosZone)
            {
                if (region.type == 1)
                {
                    cmd.pos.XYZ = region.XYZ;
                    break;
                }
            }
            TSingleton<Network.MsgDataHolder.MainPlayerMsg>.Me.DoAddMapMapScreenClientCmd(cmd);
        }

        /// <summary>
        /// After this Me is null, so the static AddInstanceEvent ignores further events; event -496
        /// is then raised.
        /// </summary>
        public void Destroy()
        {
            clearAllNpc();
            m_FbStep = FBStatusStep.CLOSE_FB_STEP;
            _Me = null;
            UtilGlobalEvent._TriggerEvent(-496, null);
        }

        public static void AddInstanceEvent(ClientInstanceEvent evt)
        {
            if (null == Me)
                return;
            if (null == evt)
                return;
            Me._AddInstanceEvent(evt);
        }

        protected virtual void _AddInstanceEvent(ClientInstanceEvent evt)
        {
            // Example: server enter time 5000, begin time 100.0, now 112.7 gives passed 12 and a
            // clock of 5012.
            uint passed = (uint)(Time.realtimeSinceStartup - m_BeginTime);
            if (0f == m_BeginTime)
                passed = 0;
            evt.clock = m_ServerEnterTime + passed;
            m_InstanceEvent.Add(evt);
        }

        public void OnMainPlayerDie()
        {
            // Death fails the instance; SendInstanceEnd ignores this if the instance is already
            // closing.
            SendInstanceEnd(ClientInstanceResult.ClientInstanceResult_Failed_Die);
        }

        protected void clearAllNpc()
        {
            m_NpcTeam.Clear();
            TSingleton<GameNpcManager>.Me.RemoveAllNpc();
        }

        /// <summary>
        /// Soul id 0 is ignored. TryGetValue leaves used at 0 for a new id, so the first use stores
        /// 1.
        /// </summary>
        public void AddDragonSoulUseTime(ushort soulId)
        {
            if (soulId == 0)
                return;
            uint used = 0;
            m_DragonSoulUseTime.TryGetValue(soulId, out used);
            used++;
            m_DragonSoulUseTime[soulId] = used;
        }

        /// <summary>
        /// Sum over all souls; {3:2, 7:1} gives 3.
        /// </summary>
        public uint DragonSoulUsedTime
        {
            get
            {
                uint total = 0;
                foreach (var vl in m_DragonSoulUseTime.Values)
                {
                    total += vl;
                }
                return total;
            }
        }

        private void SendPlayMovieCmd()
        {
            // If the instance already has a nonzero score, the movie is dropped by zeroing the id.
            // Callers that test m_PlayingOperaId == 0 then carry on as if no movie existed.
            if (m_PlayingOperaId == 0)
                return;
            if (0 != InstanceUtil.GetInstanceScore((ushort)m_InstanceId))
            {
                m_PlayingOperaId = 0;
                return;
            }
            OperaEntry opera = RCD.OperaEntry(m_PlayingOperaId);
            m_PlayingOperaTime = Time.realtimeSinceStartup;
            // The timeout defaults to 30 seconds and comes from the movie config's Outtime when
            // that entry exists.
            m_PlayingOperaOuttime = 30f;
            if (null != opera)
                m_PlayingOperaOuttime = opera.Outtime * 1f;
            PlayMovieClientCmd cmd = new PlayMovieClientCmd();
            cmd.movie_id = (uint)m_PlayingOperaId;
            TSingleton<Network.MsgDataHolder.TaskMsg>.Me.DoPlayMovieClientCmd(cmd);
        }

        public virtual void SyncInstanceStatus()
        {
            SyncInstanceStatusClientCmd cmd = new SyncInstanceStatusClientCmd();
            cmd.fb_id = (uint)m_InstanceId;
            // The remaining time is sent in milliseconds; is_finish_step is true in the
            // battle-finish and delay-close steps.
            cmd.leave_time = 1000 * LeftTime;
            cmd.fb_type = (byte)m_InstanceEntry.Type;
            cmd.deaded_times = 0;
            cmd.is_finish_step = FBStatusStep.DELAY_CLOSE_FB_STEP == m_FbStep || FBStatusStep.BATTLE_FINISH_FB_STEP == m_FbStep;
            cmd.fb_step = (byte)m_FbStep;
            TSingleton<Network.MsgDataHolder.InstanceMsg>.Me.DoSyncInstanceStatusClientCmd(cmd);
        }

        public void activeInstance(uint serverEnterTime)
        {
            // Only a fresh instance with a zero step activates, so repeated calls are ignored.
            if (0 != m_FbStep)
                return;
            m_ServerEnterTime = serverEnterTime;
            m_BeginTime = 0f;
            m_FbStep = FBStatusStep.WAIT_BATTLE_STEP;
            InstanceEventUtil.Event_EnterInstance(EntityManager.Me.GetPlayerId());
            UtilGlobalEvent._TriggerEvent(-497, null);
            // m_InstanceTreeIndex is still 0 here, so this requests the first map; the step is
            // WAIT_BATTLE_STEP, so the change is not deferred.
            CrossMapTree();
        }

        public void enterScene()
        {
            // Acts only after CrossMapTree, so an enterScene with no pending crossing does
            // nothing.
            if (!m_MapCrossing)
                return;
            m_MapCrossing = false;
            // Spawn limits and the finish condition for the current map index are set before
            // BuildNpcData runs.
            initFreshNpcVec();
            BuildNpcData();
            m_BeginTime = Time.realtimeSinceStartup;
            // The opening movie plays only on the first map. The clock is reset to 0 so that
            // MovieFinished starts it and battle begins when the movie ends.
            if (m_InstanceTreeIndex == 0 && m_InstanceEntry.BeginOpera != 0)
            {
                m_BeginTime = 0f;
                m_PlayingOperaId = m_InstanceEntry.BeginOpera;
                SendPlayMovieCmd();
            }
            // Reached at once when there is no movie or SendPlayMovieCmd dropped it; the clock
            // starts, battle begins and the first NPCs spawn.
            if (m_PlayingOperaId == 0)
            {
                if (0f == m_BeginTime)
                    m_BeginTime = Time.realtimeSinceStartup;
                if (FBStatusStep.WAIT_BATTLE_STEP == m_FbStep)
                {
                    m_FbStep = FBStatusStep.BATTLE_FB_STEP;
                    SyncInstanceStatus();
                }
                CheckFreshNpc();
                CheckFreshNpcInTrigger();
            }
            UtilGlobalEvent._TriggerEvent(-499, null);
        }

        public void leaveScene()
        {
            InstanceEventUtil.Event_LeaveMap(EntityManager.Me.GetPlayerId(), RunHandler.CurrentMapId);
            clearAllNpc();
            // With a map list [a, b], leaving b makes the index 2, which is not less than 2, so
            // the run ends instead of crossing again.
            m_InstanceTreeIndex++;
            if (m_InstanceTreeIndex >= m_InstanceTree.Length)
            {
                // With an end movie, the step moves to battle-finish now and MovieFinished sends
                // the success result later; without one, success is sent here.
                if (m_InstanceEntry.EndOpera != 0)
                {
                    m_PlayingOperaId = m_InstanceEntry.EndOpera;
                    SendPlayMovieCmd();
                    m_FbStep = FBStatusStep.BATTLE_FINISH_FB_STEP;
                    SyncInstanceStatus();
                }
                if (m_PlayingOperaId == 0)
                    SendInstanceEnd(ClientInstanceResult.ClientInstanceResult_Success);
            }
            else
            {
                CrossMapTree();
            }
            UtilGlobalEvent._TriggerEvent(-498, null);
        }

        public virtual void SendInstanceEnd(ClientInstanceResult res)
        {
            // Once delay-close is reached, later results such as death, timeout or success are
            // ignored.
            if (m_FbStep >= FBStatusStep.DELAY_CLOSE_FB_STEP)
                return;
            if (FBStatusStep.BATTLE_FB_STEP == m_FbStep)
            {
                m_FbStep = FBStatusStep.BATTLE_FINISH_FB_STEP;
                SyncInstanceStatus();
            }
            EntityClientDamageComponent damage_comp = EntityManager.Me.GetPlayerComponent<EntityClientDamageComponent>();
            if (damage_comp)
            {
                damage_comp.TriggerEvent((int)EntityEvent.OnServerEndDragonSoulTranslate, null);
                InstanceEventUtil.Event_EndInstance(damage_comp.EntityID, damage_comp.HpValue, damage_comp.MaxHp, damage_comp.Attack);
            }
            else
            {
                // Without a damage component, placeholder stats 0, 0, 1, 1 are reported.
                InstanceEventUtil.Event_EndInstance(0, 0, 1, 1);
            }
            // Instances of type 100 report through the shadow command and all others through the
            // instance finish command; both carry the recorded events.
            if (100 == m_InstanceEntry.Type)
            {
                FinishFightShadowCmd shadow_cmd = new FinishFightShadowCmd();
                shadow_cmd.result = (uint)res;
                shadow_cmd.setEventList(m_InstanceEvent);
                Network.Message.SendCommand(ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.FINISH_FIGHT_SHADOWCMD_C, shadow_cmd);
            }
            else
            {
                FinishClientInstance finish_cmd = new FinishClientInstance();
                finish_cmd.instance_id = (ushort)m_InstanceId;
                finish_cmd.result = (uint)res;
                finish_cmd.setEventList(m_InstanceEvent);
                Network.Message.SendCommand(ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.FINISH_CLIENT_INSTANCE_C, finish_cmd);
            }
            // The step is set before killing monsters so that nothing after this can send a second
            // result.
            m_FbStep = FBStatusStep.DELAY_CLOSE_FB_STEP;
            SyncInstanceStatus();
            TSingleton<GameNpcManager>.Me.KillAllMonster();
        }

        public void ServerDelayClose()
        {
            // Only moves forward to delay-close and never back.
            if (m_FbStep >= FBStatusStep.DELAY_CLOSE_FB_STEP)
                return;
            m_FbStep = FBStatusStep.DELAY_CLOSE_FB_STEP;
            SyncInstanceStatus();
        }

        protected virtual void CrossMapTree()
        {
            m_MapCrossing = true;
            // During battle the first call only sets the deadline and returns. loop calls again
            // after MapCrossWaitTime seconds, and that call proceeds because the deadline is no
            // longer negative.
            if (FBStatusStep.BATTLE_FB_STEP == m_FbStep && m_MapCrossDoneTime < 0f)
            {
                m_MapCrossDoneTime = Time.realtimeSinceStartup + MapCrossWaitTime;
                return;
            }
            m_MapCrossDoneTime = -1f;
            AddMapMapScreenClientCmd cmd = new AddMapMapScreenClientCmd();
            cmd.scene_id = (uint)m_InstanceTree[m_InstanceTreeIndex];
            SceneConfig scene_config = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)cmd.scene_id);
            // If the scene config is missing, m_MapCrossing stays true with no deadline, and loop
            // keeps waiting.
            if (null == scene_config)
                return;
            MapData map_data = RCD.MapData(cmd.scene_id);
            // Maps whose Field is 3 place the player at the first type-10 region; other maps use
            // the first type-1 region.
            if (3 == map_data.Field)
            {
                foreach (RegionDef region in scene_config.PosZone)
                {
                    if (region.type == 10)
                    {
                        cmd.pos.XYZ = region.XYZ;
                        break;
                    }
                }
            }
            else
            {
                foreach (RegionDef region in scene_config.PosZone)
                {
                    if (region.type == 1)
                    {
                        cmd.pos.XYZ = region.XYZ;
                        break;
                    }
                }
            }
            InstanceEventUtil.Event_EnterMap(EntityManager.Me.GetPlayerId(), cmd.scene_id);
            TSingleton<Network.MsgDataHolder.MainPlayerMsg>.Me.DoAddMapMapScreenClientCmd(cmd);
        }

        public void MovieFinished(int operaId)
        {
            // Ids that are zero or belong to a movie that is not playing are ignored, so a timeout
            // finish and a late client finish do not both act.
            if (operaId == 0 || operaId != m_PlayingOperaId)
                return;
            if (operaId == m_InstanceEntry.BeginOpera)
            {
                // The instance clock starts when the opening movie ends, so movie time does not
                // count against the limit.
                m_BeginTime = Time.realtimeSinceStartup;
                if (FBStatusStep.WAIT_BATTLE_STEP == m_FbStep)
                {
                    m_FbStep = FBStatusStep.BATTLE_FB_STEP;
                    SyncInstanceStatus();
                }
                CheckFreshNpc();
                CheckFreshNpcInTrigger();
            }
            else if (operaId == m_InstanceEntry.EndOpera)
            {
                SendInstanceEnd(ClientInstanceResult.ClientInstanceResult_Success);
            }
            m_PlayingOperaId = 0;
        }

        /// <summary>
        /// The requested level and the player's current level are both kept for getNpcLevel.
        /// </summary>
        public void setLevel(int lev)
        {
            m_Level = lev;
            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (player)
                m_OwnerLevel = (int)player.GetValueT<uint>("Level", 0);
        }

        /// <summary>
        /// Checks run in priority order: a pending map crossing blocks everything, then a playing
        /// movie blocks until it times out, then the time limit applies. Finish checks and spawning
        /// run only in battle.
        /// </summary>
        public virtual void loop()
        {
            if (HandlerType.RUNHANDLER != HandlerManager.CurrentHandlerType)
                return;
            if (m_MapCrossing)
            {
                if (m_MapCrossDoneTime > 0.001f && Time.realtimeSinceStartup > m_MapCrossDoneTime)
                    CrossMapTree();
                return;
            }
            if (m_PlayingOperaId != 0)
            {
                if (Time.realtimeSinceStartup > m_PlayingOperaTime + m_PlayingOperaOuttime)
                {
                    // On timeout the server is told the movie finished, and it is handled as if
                    // the client had finished it.
                    TSingleton<Network.MsgDataHolder.TaskMsg>.Me.DoFinishPlayMovieClientCmd(new FinishPlayMovieClientCmd() { movie_id = (uint)m_PlayingOperaId });
                    MovieFinished(m_PlayingOperaId);
                }
                else
                {
                    return;
                }
            }
            // A limit of 0 means no time limit.
            if (m_InstanceEntry.EndTimes != 0 && LeftTime == 0)
            {
                SendInstanceEnd(ClientInstanceResult.ClientInstanceResult_Failed_TimeOut);
                return;
            }
            if (FBStatusStep.BATTLE_FB_STEP != m_FbStep)
                return;
            if (checkSceneFinish())
            {
                leaveScene();
                return;
            }
            // Delayed spawns go out once the timer fires. New refill checks run only when nothing
            // is queued.
            if (m_NeedCreateTimer)
            {
                CreateNpcList(m_NeedCreateList);
                m_NeedCreateList.Clear();
            }
            if (m_NeedCreateList.Count <= 0)
            {
                CheckFreshNpc();
                CheckFreshNpcInTrigger();
            }
        }

        public ushort IncLostPercentTable()
        {
            // Without a table the result is 65535. An empty table gives 0. Table [10, 20] gives
            // 10, 20, 10, and so on.
            if (null == LostPercentTable)
                return 65535;
            ushort percent = 0;
            if (m_LostIndex < LostPercentTable.Length)
            {
                percent = LostPercentTable[m_LostIndex];
                m_LostIndex++;
            }
            if (LostPercentTable.Length > 0)
                m_LostIndex %= LostPercentTable.Length;
            return percent;
        }

        protected int getNpcLevel()
        {
            // Returns 0 when no level was set or no QuestParam exists. Otherwise it adds the quest
            // NPC level for m_Level to the player level captured in setLevel.
            if (m_Level == 0)
                return 0;
            if (null == QuestParam.Me)
                return 0;
            return QuestParam.Me.getAwardQuestNpcLevel(m_Level) + m_OwnerLevel;
        }

        protected void CreateNpcList(NpcBirthDataList npc_list)
        {
            Vector3 player_pos = getPlayerPos();
            int npc_level = getNpcLevel();
            foreach (NpcDef npc in npc_list)
            {
                Vector3 birth_pos = Vector3.zero;
                // Birth type 1 spawns near a random region, or near the player if there is none,
                // then shifts by a random 0 to 10 before the position is adjusted against the
                // player. Other types pass Vector3.zero.
                if (npc.birth_type == 1)
                {
                    RegionDef region = getNpcRandRegion(npc);
                    if (null == region)
                        birth_pos = player_pos;
                    else
                        birth_pos = region.XYZ;
                    birth_pos = ServerAlgorithm.getAdjustPos(player_pos, birth_pos, Random.Range(0f, 10f), 1f);
                }
                CreateNpc(npc, npc_level, birth_pos);
            }
        }

        /// <summary>
        /// When living monsters fall below the minimum, they are topped up to the maximum. Example:
        /// min 3, max 8 and 2 alive give need_num 6. The front entries of the spawn groups are
        /// taken in dictionary order, and each group is dropped when it is used up.
        /// </summary>
        protected void CheckFreshNpc()
        {
            if (m_NpcFreshList.Count <= 0)
                return;
            int alive_num = getNpcAliveNum(NpcType.NpcType_Monster);
            if (alive_num >= m_MinNpcNum)
                return;
            int need_num = m_MaxNpcNum - alive_num;
            NpcBirthDataList cur_list = null;
            int cur_key = -1;
            while (need_num > 0)
            {
                if (m_NpcFreshList.Count <= 0)
                    break;
                if (null == cur_list || cur_list.Count <= 0)
                {
                    m_NpcFreshList.Remove(cur_key);
                    foreach (var kv in m_NpcFreshList)
                    {
                        cur_key = kv.Key;
                        cur_list = kv.Value;
                        break;
                    }
                    if (cur_list.Count <= 0)
                        continue;
                }
                m_NeedCreateList.Add(cur_list[0]);
                cur_list.RemoveAt(0);
                need_num--;
            }
            // DelayFreshNpc is in milliseconds; when it is positive the queued NPCs spawn from
            // loop after the timer instead of now.
            if (m_InstanceEntry.DelayFreshNpc > 0)
            {
                m_NeedCreateTimer = new ServerExtension.ServerTimer(m_InstanceEntry.DelayFreshNpc / 1000f, 0f);
                return;
            }
            CreateNpcList(m_NeedCreateList);
            m_NeedCreateList.Clear();
        }

        protected void CheckFreshNpcInTrigger()
        {
            // A pending trigger group takes priority; a new area is looked for only when no group
            // is waiting.
            if (FreshTriggerAreaNpc())
                return;
            if (m_NpcBirthInAreaTrigger.Count <= 0 || m_RegionList.Count <= 0)
                return;
            Vector3 player_pos = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());
            if (Vector3.zero == player_pos)
                return;
            int area_id = 0;
            foreach (RegionDef region in m_RegionList)
            {
                // Type-15 regions are trigger areas whose radius is width / 100, so a width of 500
                // triggers within 5 units.
                if (region.type == 15 && Vector3.Distance(region.XYZ, player_pos) < region.width / 100f)
                {
                    area_id = region.area_id;
                    break;
                }
            }
            if (area_id == 0)
                return;
            NpcBirthDataList area_list = null;
            m_NpcBirthInAreaTrigger.TryGetValue(area_id, out area_list);
            // The area is removed from the dictionary so it triggers only once, even if its list
            // was empty.
            m_NpcBirthInAreaTrigger.Remove(area_id);
            if (null == area_list || area_list.Count <= 0)
                return;
            m_TriggerNpcCreateList.AddRange(area_list);
            area_list.Clear();
            FreshTriggerAreaNpc();
        }

        /// <summary>
        /// Spawns the next trigger group only when no living monster from the same area remains. It
        /// returns true when a group was spawned and false when nothing is pending or the area is
        /// still occupied.
        /// </summary>
        protected bool FreshTriggerAreaNpc()
        {
            if (m_TriggerNpcCreateList.Count <= 0)
                return false;
            bool area_empty = true;
            int area_id = m_TriggerNpcCreateList[0].areaid;
            TSingleton<GameNpcManager>.Me.ForeachNpcByType(NpcType.NpcType_Monster, delegate(EntityComponent npc)
            {
                if (npc.HasEntityState((int)SceneEntryState.SceneEntryState_Death))
                    return true;
                NpcDef birth_info = npc.GetValueT<NpcDef>("NpcBirthData", null);
                if (birth_info.areaid == area_id)
                {
                    area_empty = false;
                    return false;
                }
                return true;
            });
            if (!area_empty)
                return false;

            // A group is the run of front entries that share the first entry's groupid.
            int group_id = m_TriggerNpcCreateList[0].groupid;
            // Logic type 3 reports batch progress as the current group + 1 against the last queued
            // group + 1.
            if (m_InstanceEntry.LogicType == 3)
            {
                TSingleton<Network.MsgDataHolder.InstanceMsg>.Me.OnMultiBatchMonsterValue((uint)(group_id + 1), (uint)(m_TriggerNpcCreateList[m_TriggerNpcCreateList.Count - 1].groupid + 1));
            }
            NpcBirthDataList group_list = new NpcBirthDataList();
            while (m_TriggerNpcCreateList.Count > 0)
            {
                NpcDef cur_npc = m_TriggerNpcCreateList[0];
                if (cur_npc.groupid != group_id)
                    break;
                m_TriggerNpcCreateList.RemoveAt(0);
                group_list.Add(cur_npc);
            }
            // When this is the last group and the map finishes by killing a target NPC, the target
            // is held back and spawned 3 seconds later, after event -494.
            if (m_TriggerNpcCreateList.Count <= 0 && group_list.Count > 0 && InstanceFinishType.KILL_NPC_FINISH_TYPE == m_TreeFinishConditionType)
            {
                int target_index = group_list.FindIndex(nd => nd.id == m_TreeFinishConditionParam1);
                if (target_index >= 0)
                {
                    UtilGlobalEvent._TriggerEvent(-494, null);
                    NpcDef target_npc = group_list[target_index];
                    group_list.RemoveAt(target_index);
                    NpcBirthDataList delay_list = new NpcBirthDataList();
                    delay_list.Add(target_npc);
                    UtilGlobalTimer._AddOnceTimer(3f, delegate()
                    {
                        CreateNpcList(delay_list);
                    }, false);
                }
            }
            CreateNpcList(group_list);
            return true;
        }

        protected void initFreshNpcVec()
        {
            // Entry id 1 is used when the map has no NPC entry of its own.
            int npc_entry_id = 1;
            if (null != m_InstanceNpc && m_InstanceTreeIndex < m_InstanceNpc.Length)
                npc_entry_id = m_InstanceNpc[m_InstanceTreeIndex];
            InstanceNpcEntry npc_entry = RCD.SelectDic<int, InstanceNpcEntry>(npc_entry_id);
            if (null != npc_entry)
            {
                m_MaxNpcNum = npc_entry.MaxNpcNum;
                m_MinNpcNum = npc_entry.MinNpcNum;
            }
            // A maximum of 0 means 1000, and the maximum is raised to the minimum, so min 5 with
            // max 3 becomes max 5.
            if (m_MaxNpcNum == 0)
                m_MaxNpcNum = 1000;
            if (m_MinNpcNum != 0 && m_MaxNpcNum < m_MinNpcNum)
                m_MaxNpcNum = m_MinNpcNum;
            string[] conditions = m_InstanceEntry.FinishCondition.Split('|');
            // Each '|'-separated condition is "type=param1=param2". Any other shape falls back to
            // the empty-NPC condition. If this block is skipped, the previous map's condition
            // stays.
            if (null != m_InstanceNpc && m_InstanceTreeIndex < conditions.Length)
            {
                int[] condition = CoreStringTools.StringToInts(conditions[m_InstanceTreeIndex], '=');
                if (null != condition && 3 == condition.Length)
                {
                    m_TreeFinishConditionType = (InstanceFinishType)condition[0];
                    m_TreeFinishConditionParam1 = condition[1];
                    m_TreeFinishConditionParam2 = condition[2];
                }
                else
                {
                    m_TreeFinishConditionType = InstanceFinishType.EMPTY_NPC_FINISH_TYPE;
                    m_TreeFinishConditionParam1 = 0;
                    m_TreeFinishConditionParam2 = 0;
                }
            }
            m_KillNpc.Clear();
        }

        public bool checkSceneFinish()
        {
            // The empty-NPC condition needs no living monsters and every spawn queue empty,
            // including queued and trigger lists.
            if (InstanceFinishType.EMPTY_NPC_FINISH_TYPE == m_TreeFinishConditionType)
            {
                int alive_num = getNpcAliveNum(NpcType.NpcType_Monster);
                if (alive_num != 0)
                    return false;
                if (m_NpcFreshList.Count > 0)
                    return false;
                if (m_NpcBirthInAreaTrigger.Count > 0)
                    return false;
                if (m_NeedCreateList.Count > 0)
                    return false;
                if (m_TriggerNpcCreateList.Count > 0)
                    return false;
                return true;
            }
            if (InstanceFinishType.KILL_NPC_FINISH_TYPE == m_TreeFinishConditionType)
            {
                int kill_num = 0;
                // Kill-NPC finishes once the target id's count reaches Param2; a target never
                // killed does not finish the map.
                if (m_KillNpc.TryGetValue(m_TreeFinishConditionParam1, out kill_num))
                    return kill_num >= m_TreeFinishConditionParam2;
            }
            else if (InstanceFinishType.KILL_PLAYER_FINISH_TYPE == m_TreeFinishConditionType)
            {
                // Kill-player finishes when every player entity other than the main player is
                // dead, and also when there are none.
                bool allSkill = true;
                EntityManager.Me.ForeachEntities(delegate(EntityComponent entity)
                {
                    SceneEntryType entity_type = EntityUtil.GetEntityType(entity.EntityID);
                    if (SceneEntryType.SceneEntry_Player != entity_type)
                        return true;
                    if (entity.IsMainPlayer)
                        return true;
                    SceneEntryState state = entity.GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
                    if (SceneEntryState.SceneEntryState_Death == state)
                        return true;
                    allSkill = false;
                    return false;
                });
                return allSkill;
            }
            return false;
        }

        public void addKillNpc(int npc_id)
        {
            int kill_num = 0;
            // A new id starts from 0, so the first kill stores 1.
            m_KillNpc.TryGetValue(npc_id, out kill_num);
            m_KillNpc[npc_id] = kill_num + 1;
        }
    }
}
