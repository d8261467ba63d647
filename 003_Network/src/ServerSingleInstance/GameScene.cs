/*
 * Keeps the per-scene NPC bookkeeping for the single-instance server: teams keyed by group id,
 * counts per area and logic id, the auto-fresh and area-triggered spawn lists, and the scene's
 * regions. BuildNpcData rebuilds the lists and region set from the current map's scene config,
 * spawning static auto-fresh bosses at once and queuing the other NPCs by fresh type. regNpc and
 * unregNpc keep team membership in line with NPC entities through the NpcTeamId value stored on
 * each entity. The add, sub and empty-check methods maintain the per-area counters, and smaller
 * helpers count NPCs by type, spawn NPCs and pick random regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServerScript;
using UnityEngine;
using UniLua;

namespace ServerSingleInstance
{
    public class GameScene
    {
        #region 场景相关
        /// <summary>
        /// Maps area id to a map of logic id to live count.
        /// </summary>
        public NpcNumberInArea m_NpcNumberInArea = new NpcNumberInArea();
        /// <summary>
        /// Maps group id to the NPCs with fresh_type 0, filled by BuildNpcData.
        /// </summary>
        public NpcGroupBirthData m_NpcFreshList = new NpcGroupBirthData();
        /// <summary>
        /// Maps area id to the NPCs with fresh_type 1; each list is sorted by group id at the end
        /// of BuildNpcData.
        /// </summary>
        public NpcBirthInArea m_NpcBirthInAreaTrigger = new NpcBirthInArea();
        public List<RegionDef> m_RegionList = new List<RegionDef>();

        /// <summary>
        /// 场景中NPC队伍
        /// </summary>
        protected Dictionary<int, GameNpcTeam> m_NpcTeam = new Dictionary<int, GameNpcTeam>();

        /// <summary>
        /// Lookup only: negative ids, which mark unregistered NPCs, return null before the
        /// dictionary is touched, and unknown ids also return null.
        /// </summary>
        public GameNpcTeam getTeam(int teamId)
        {
            //没有配置teamID的NPC返回null
            if (teamId < 0)
                return null;
            GameNpcTeam team = null;

            m_NpcTeam.TryGetValue(teamId, out team);

            return team;
        }

        /// <summary>
        /// Get-or-create: unlike getTeam, it adds an empty team under any id that is missing,
        /// including negative ones.
        /// </summary>
        private GameNpcTeam getTeam1(int teamId)
        {
            GameNpcTeam team = null;

            m_NpcTeam.TryGetValue(teamId, out team);

            if (team == null)
            {
                team = new GameNpcTeam();

                team.m_TeamId = teamId;

                m_NpcTeam[teamId] = team;
            }
            return team;
        }

        /// <summary>
        /// Only NPC entities that carry NpcBirthData join a team, the one matching their groupid.
        /// The id is stored on the entity so unregNpc finds the same team, and a missing NpcType is
        /// recorded as NpcType_MAX.
        /// </summary>
        public void regNpc(EntityComponent npc)
        {
            //只关注NPC类entity
            if (EntityUtil.GetEntityType(npc.EntityID) != SceneEntryType.SceneEntry_NPC)
                return;

            //副本NPC
            NpcDef npcBirthData = npc.GetValueT<NpcDef>("NpcBirthData", null);

            if (null == npcBirthData)
                return;

            //NPC单位都放入组中
            int teamId = npcBirthData.groupid;
            GameNpcTeam team = getTeam1(teamId);
            npc.SetValueT("NpcTeamId", teamId);
            team.AddNpc(npc.EntityID, npc.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX));
        }
        public void unregNpc(EntityComponent npc)
        {
            if (EntityUtil.GetEntityType(npc.EntityID) != SceneEntryType.SceneEntry_NPC)
                return;

            // A value of -1 means the NPC was never registered, so getTeam returns null and
            // nothing happens.
            int teamId = npc.GetValueT<int>("NpcTeamId", -1);
            GameNpcTeam team = getTeam(teamId);
            if (team == null)
                return;

            // Resetting to -1 makes a second unregNpc call for the same NPC do nothing.
            npc.SetValueT("NpcTeamId", -1);
            team.removeNpc(npc.EntityID);
        }
        /// <summary>
        /// Area ids of 0 or below are ignored. Two calls for area 3 and logic 1005 leave that count
        /// at 2.
        /// </summary>
        public void addNpcNumberToArea(int area_id, int logic_id)
        {
            if (area_id <= 0)
                return;

            NpcBirthNumber num_list = null;
            m_NpcNumberInArea.TryGetValue(area_id, out num_list);
            if (num_list == null)
            {
                num_list = new NpcBirthNumber();
                m_NpcNumberInArea[area_id] = num_list;
            }

            int number = 0;
            num_list.TryGetValue(logic_id, out number);
            number++;
            num_list[logic_id] = number;
        }

        public void subNpcNumberFromArea(int area_id, int logic_id)
        {
            if (area_id <= 0)
                return;

            NpcBirthNumber num_list = null;
            m_NpcNumberInArea.TryGetValue(area_id, out num_list);
            if (num_list == null)
            {
                return;
            }

            int number = 0;
            num_list.TryGetValue(logic_id, out number);

            number--;

            // Clamped at 0: subtracting from a missing or zero count stores 0 instead of a
            // negative value.
            if (number < 0)
                number = 0;

            num_list[logic_id] = number;
        }

        /// <summary>
        /// Sums every logic id's count in the area. For example, {1005: 0, 1006: 2} totals 2 and
        /// returns false. Unknown areas and ids of 0 or below count as empty.
        /// </summary>
        public bool isAreaNpcNumberEmpty(int area_id)
        {
            if (area_id <= 0)
                return true;

            NpcBirthNumber num_list = null;
            m_NpcNumberInArea.TryGetValue(area_id, out num_list);
            if (num_list == null)
                return true;

            int num = 0;
            foreach (int i in num_list.Values)
            {
                num += i;
            }

            return num <= 0;
        }


        /// <summary>
        /// Counts every NPC of the type, dead ones included; getNpcAliveNum below skips those in
        /// the ES_DEAD state.
        /// </summary>
        protected int getNpcNum(NpcType npc_type)
        {
            int npc_count = 0;

            //遍历NPC单位
            TSingleton<GameNpcManager>.Me.ForeachNpcByType(npc_type,
                (npc) =>
                {
                    npc_count++;

                    return true;
                });

            return npc_count;
        }


        protected int getNpcAliveNum(NpcType npc_type)
        {
            int npc_count = 0;
            //遍历NPC单位
            TSingleton<GameNpcManager>.Me.ForeachNpcByType(npc_type,
                (npc) =>
                {
                    if (!npc.HasEntityState(EntityStateIndex.ES_DEAD))
                    {
                        npc_count++;
                    }

                    return true;
                });

            return npc_count;
        }

        /// <summary>
        /// The event records creator id 0. RolePos is set only for a non-zero pos, so Vector3.zero
        /// keeps the position the NPC was created with.
        /// </summary>
        protected void CreateNpc(NpcDef npc, int level, Vector3 pos)
        {
            EntityComponent npcCmpt = TSingleton<GameNpcManager>.Me.CreateNpc1(this, npc, 0, (uint)level);

            if (null == npcCmpt)
                return;

            InstanceEventUtil.Event_CreateNpc(0, npcCmpt.EntityID, (uint)npc.id, npcCmpt.GetValueT<uint>("Level", 0), 0);

            if (Vector3.zero != pos)
                npcCmpt.SetValueT("RolePos", pos);
        }

        /// <summary>
        /// Creates num copies, so a num of 0 or less creates none; failed creations are skipped
        /// without an event.
        /// </summary>
        public void CreateNpc(GameScene scene, NpcDef npc, int num, int level)
        {
            for (int i = 0; i < num; i++)
            {
                EntityComponent npcCmpt = TSingleton<GameNpcManager>.Me.CreateNpc1(scene, npc, 0, (uint)level);

                if ( null != npcCmpt ) 
                {
                    InstanceEventUtil.Event_CreateNpc(0, npcCmpt.EntityID, (uint)npc.id, npcCmpt.GetValueT<uint>("Level", 0), 0); 
                }
            }
        }

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so any array index can be drawn.
        /// Returns null when the NPC has no regions or the drawn id is not in m_RegionList.
        /// </summary>
        protected RegionDef getNpcRandRegion(NpcDef npc)
        {
            int[] regs = npc.Regions;
            if (regs == null || regs.Length == 0)
                return null;

            int reg_id = regs[UnityEngine.Random.Range(0, regs.Length)];

            return m_RegionList.Find(
                (reg) =>
                {
                    return (reg.id == reg_id);
                }); 
        }

        /// <summary>
        /// Returns Vector3.zero when there is no player, which cannot be told apart from a player
        /// standing at the origin.
        /// </summary>
        protected Vector3 getPlayerPos()
        {
            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();

            if (null == player)
                return Vector3.zero;

            return player.transform.position;
        }

        /// <summary>
        /// Every type except NpcType_Plot is treated as a server NPC.
        /// </summary>
        public static bool isServerNpc(NpcType npc_type)
        {
            //剧情类型NPC是给客户端的，服务器不需要管理
            return (NpcType.NpcType_Plot != npc_type);
        }

        protected void BuildNpcData()
        {
            // All four collections are cleared before the config check, so a map with no config or
            // no NPCs ends up with empty data.
            m_NpcFreshList.Clear();
            m_NpcNumberInArea.Clear();
            m_NpcBirthInAreaTrigger.Clear();
            m_RegionList.Clear();

            SceneConfig scene_conf = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)RunHandler.CurrentMapId);

            if (scene_conf == null || scene_conf.NpcSet.Count <= 0)
                return;

            m_RegionList.AddRange(scene_conf.PosZone);

            foreach (NpcDef npc in scene_conf.NpcSet)
            {
                // The NPC's type comes from RCD by npc id and decides whether the entry is handled
                // at all.
                NpcProperty npc_prop = RCD.NpcProperty(npc.id);

                if (!isServerNpc((NpcType)npc_prop.Type))
                    continue;

                //自动刷新NPC
                if (npc.fresh_type == 0)
                {
                    // test boss ,create at gameleave scene start
                    if ((int)NpcBossType.NpcBossType_Static == npc.bosstype)
                    {
                        // A static boss with fresh_type 0 is created at once and is neither queued
                        // nor counted in its area.
                        CreateNpc(npc, 0, Vector3.zero);

                        continue;
                    }

                    NpcBirthDataList npc_list = null;
                    m_NpcFreshList.TryGetValue(npc.groupid, out npc_list);
                    if (npc_list == null)
                    {
                        npc_list = new NpcBirthDataList();
                        m_NpcFreshList[npc.groupid] = npc_list;
                    }
                    npc_list.Add(npc);

                    // Other auto-fresh NPCs are counted against their area, which
                    // isAreaNpcNumberEmpty reads.
                    addNpcNumberToArea(npc.areaid, npc.id);
                }
                else if ( 1 == npc.fresh_type ) //范围触发刷新
                {
                    //主动刷新NPC按配置区域统计
                    if (npc.areaid > 0)
                    {
                        // Area-triggered NPCs are listed only under positive area ids; fresh types
                        // other than 0 and 1 are skipped entirely.
                        NpcBirthDataList npc_list = null;
                        m_NpcBirthInAreaTrigger.TryGetValue(npc.areaid, out npc_list);
                        if (npc_list == null)
                        {
                            npc_list = new NpcBirthDataList();
                            m_NpcBirthInAreaTrigger[npc.areaid] = npc_list;
                        }
                        npc_list.Add(npc);
                    }

                    if ( (int)NpcBossType.NpcBossType_Static != npc.bosstype ) //静态boss刷新忽略
                    {
                        // Static bosses are left out of the count, so isAreaNpcNumberEmpty ignores
                        // them.
                        addNpcNumberToArea(npc.areaid, npc.id);
                    }
                    
                }
            }

            foreach (NpcBirthDataList npc_list in m_NpcBirthInAreaTrigger.Values)
            {
                // Each area's trigger list ends up ordered by group id.
                npc_list.SortByGroupId();
            }
        }
        #endregion
    }
}
