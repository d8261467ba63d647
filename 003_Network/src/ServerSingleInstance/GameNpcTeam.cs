/*
 * Tracks a group of npcs spawned together: m_TeamNpc maps each member's entity ID to its NpcType,
 * and members carry the team's id in their NpcTeamId value. Every walk over members goes through
 * ForEachNpc or ForEachNpcByType. These look each ID up in EntityManager, skip IDs with no live
 * component, and stop early when the callback returns false. On top of these walks the team counts
 * members, kills them all, detaches them, and spreads threat among them.
 */
using UnityEngine;
using System.Collections.Generic; 
 
namespace ServerSingleInstance
{
    // 刷怪组织，同一批刷出来的怪物归属于同一个刷怪组织
    public class GameNpcTeam
    {
        public int m_TeamId; //npc team id
        public ulong m_Leader; //队长

        public Dictionary<ulong, NpcType> m_TeamNpc = new Dictionary<ulong, NpcType>(); //小队成员

        public bool m_Relive = false; // 是否重生
        public bool Relive
        {
            get { return m_Relive; }
            set { m_Relive = value; }
        }

        public void AddNpc(ulong id, NpcType npc_type)
        {
            // Indexer assignment, so re-adding an existing ID just updates its type.
            m_TeamNpc[id] = npc_type;
        }

        public void removeNpc(ulong id)
        {
            m_TeamNpc.Remove(id);
        }

        public void removeAllNpc()
        {
            // Members are reset to NpcTeamId -1 before the map is cleared, since ForEachNpc can
            // only reach them through its keys.
            ForEachNpc(delegate(EntityComponent npc)
            {
                npc.SetValueT<int>("NpcTeamId", -1);
                return true;
            });

            m_TeamNpc.Clear();
            m_Leader = 0;
        }

        public void killAllNpc()
        {
            ForEachNpc(delegate(EntityComponent npc)
            {
                npc.TriggerEvent((int)EntityEvent.ServerNpc_KillMe, null);
                return true;
            });
        }

        //同一组织的npc共享仇恨列表
        public void addThreat(EntityComponent owner, EntityComponent target)
        {
            // Threat spreads only if the owner has ShareThreat, and only to other members with
            // BeShareThreat; each of them receives threat of 1 against target.
            if (!owner.GetValueT<bool>("ShareThreat", false))
                return;

            ForEachNpc(delegate(EntityComponent npc)
            {
                if (npc.EntityID == owner.EntityID)
                    return true;
                 
                if (npc.GetValueT<bool>("BeShareThreat"))
                {
                    EntityEnemyManagerComponent enemy_mgr = npc.GetComponent<EntityEnemyManagerComponent>();
                    enemy_mgr.addThreat(target, 1, 0, true);
                }

                return true;
            });
        }

        public int getNpcNum()
        {
            // Counts every stored ID, including those with no entity left, whereas the typed
            // counts below include only members that EntityManager still finds.
            return m_TeamNpc.Count;
        }

        public int getNpcNum(NpcType type)
        {
            int ret = 0;
            ForEachNpcByType(type, delegate(EntityComponent npc)
            {
                ++ret;
                return true;
            });

            return ret;
        }

        public int getAliveNpcNum(NpcType type)
        {
            int ret = 0;
            ForEachNpcByType(type, delegate(EntityComponent npc)
            {
                if (!npc.HasEntityState(EntityStateIndex.ES_DEAD))
                    ++ret;
                return true;
            });

            return ret;
        }
        public void ForEachNpc(ForeachEntityExec exec)
        {
            foreach (ulong npc_id in m_TeamNpc.Keys)
            {
                EntityBaseComponent npc = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(npc_id);
                if (null != npc)
                {
                    if (!exec(npc))
                        break;
                }
            }
        }

        public void ForEachNpcByType(NpcType type, ForeachEntityExec exec)
        {
            foreach (KeyValuePair<ulong, NpcType> pair in m_TeamNpc)
            {
                if (pair.Value == type)
                {
                    EntityBaseComponent npc = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(pair.Key);
                    if (null != npc)
                    {
                        if (!exec(npc))
                            break;
                    }
                }
            }
        }

        //是否在同一个刷怪组里面
        public static bool isSameTeam(EntityComponent npc1, EntityComponent npc2)
        {
            // -1 means no team, so two npcs that both lack a team are not treated as teammates.
            int team1 = npc1.GetValueT<int>("NpcTeamId", -1);
            if (team1 < 0)
                return false;

            int team2 = npc2.GetValueT<int>("NpcTeamId", -1);

            return team1 == team2;
        }
    }
}
