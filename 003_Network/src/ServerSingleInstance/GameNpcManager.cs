/*
 * Tracks the NPCs created for the local instance by short id, and creates, iterates and destroys
 * their entities through the entity manager. CreateNpc1 takes ids from a static counter, builds
 * the entity with CreateServerAiNpc and records the id in m_NpcList. The iteration methods turn
 * each stored id back into an NPC entity id before looking up its logic component. RemoveAllNpc
 * resets the counter for the next run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ServerSingleInstance
{
    public class GameNpcManager : TSingleton<GameNpcManager>
    {
        /// <summary>
        /// Short ids, not full entity ids; MakeEntityID converts them when needed.
        /// </summary>
        private List<uint> m_NpcList = new List<uint>();

        /// <summary>
        /// Ids without a live logic component are skipped, and the walk stops when exec returns
        /// false.
        /// </summary>
        public void ForeachNpc(ForeachEntityExec exec)
        {
            EntityNpcServerLogicComponent cur_npc;
            foreach (var vl in m_NpcList)
            {
                ulong entity_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, vl);
                cur_npc = EntityManager.Me.GetEntityComponent<EntityNpcServerLogicComponent>(entity_id);
                if (null != cur_npc && !exec(cur_npc))
                    break;
            }
        }

        public void PauseAllNpcAI()
        {
            ForeachNpc(delegate(EntityComponent entity)
            {
                entity.SetValueT<bool>("NpcAiPause", true);
                return true;
            });
        }

        public void ResumeAllNpcAI()
        {
            ForeachNpc(delegate(EntityComponent entity)
            {
                entity.SetValueT<bool>("NpcAiPause", false);
                return true;
            });
        }

        /// <summary>
        /// Unlike ForeachNpc, the return value of exec is ignored and every match is visited. NPCs
        /// with no NpcType value count as Normal.
        /// </summary>
        public void ForeachNpcByType(NpcType npc_type, ForeachEntityExec exec)
        {
            EntityNpcServerLogicComponent cur_npc;
            foreach (var vl in m_NpcList)
            {
                ulong entity_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, vl);
                cur_npc = EntityManager.Me.GetEntityComponent<EntityNpcServerLogicComponent>(entity_id);
                if (null != cur_npc)
                {
                    if (npc_type == cur_npc.GetValueT<NpcType>("NpcType", NpcType.NpcType_Normal))
                        exec(cur_npc);
                }
            }
        }


        /// <summary>
        /// Incremented before use, so the first id after a reset is 2.
        /// </summary>
        private static uint NPC_THIS_ID = 1;
        /// <summary>
        /// 创建Npc，只是创建，一般都会添加master属性
        /// </summary>
        /// <param name="master">主控id，可以是主人，或是队友</param>
        public EntityComponent CreateNpc1(GameScene scene, NpcDef npc, ulong master, uint lev)
        {
            NPC_THIS_ID++;
            ulong npc_id = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, NPC_THIS_ID);
            // Any NPC still registered under the reused id is destroyed first.
            RemoveNpc(NPC_THIS_ID);
            // An NPC whose master is an NPC takes the master's area and group, so trigger-area
            // checks count it with its master.
            if (SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(master))
            {
                EntityBaseComponent master_comp = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(master);
                if (master_comp)
                {
                    NpcDef master_birth_info = master_comp.GetValueT<NpcDef>("NpcBirthData", null);
                    if (null != master_birth_info)
                    {
                        npc.areaid = master_birth_info.areaid;
                        npc.groupid = master_birth_info.groupid;
                    }
                }
            }

            EntityNpcServerLogicComponent npc_logic = CreateServerAiNpc(npc, npc_id, lev);
            // No registration happens when no NPC property config exists.
            if (null == npc_logic)
                return null;
            npc_logic.SetAddProperty("Master", master);
            m_NpcList.Add(EntityUtil.GetEntityId(npc_logic.EntityID));
            return npc_logic;
        }

        public void RemoveNpc(uint id)
        {

            if (m_NpcList.Contains(id))
            {
                m_NpcList.Remove(id);
                EntityManager.Me.DestroyEntityCache(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_NPC, id));
            }
        }

        public void RemoveAllNpc()
        {
            List<uint> all_id = new List<uint>(m_NpcList);
            m_NpcList.Clear();
            foreach (var vl in all_id)
            {
                RemoveNpc(vl);
            }
            // Counter reset so ids start again from 2.
            NPC_THIS_ID = 1;
        }

        /// <summary>
        /// Every living entity with an NPC logic component is destroyed, whether or not it is in
        /// m_NpcList. Ids are collected first so destruction does not change the collection being
        /// walked, and m_NpcList is left unchanged.
        /// </summary>
        public void KillAllMonster()
        {
            List<ulong> entityId = new List<ulong>();
            EntityManager.Me.ForeachEntities(delegate(EntityComponent entity)
            {
                if (!entity.HasEntityState((int)SceneEntryState.SceneEntryState_Death))
                {
                    if (entity.GetComponent<EntityNpcServerLogicComponent>())
                    {
                        entityId.Add(entity.EntityID);
                    }
                }
                return true;
            });

            foreach (var vl in entityId)
            {
                EntityManager.Me.DestroyEntityCache(vl);
            }
        }

        public static EntityNpcServerLogicComponent CreateServerAiNpc(NpcDef npc, ulong npc_id, uint lev)
        {
            NpcProperty npc_property = RCD.SelectDic<int, NpcProperty>(npc.id);
            if (null == npc_property)
                return null;

            // A cached object is reused with the new id; otherwise a new object is built with the
            // full component set.
            GameObject slot = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_NPC, typeof(EntityNpcServerLogicComponent), null);
            if (null == slot)
            {
                slot = new GameObject();
                EntityCreator.CreateNpc(slot, npc_id);
                slot.AddComponent<EntityClientBuffStatusContainer>();
                slot.AddComponent<EntityClientSkillController>();
                slot.AddComponent<EntityClientDamageComponent>();
                slot.AddComponent<EntityEnemyManagerComponent>();
                slot.AddComponent<EntityNpcServerLogicComponent>();
                slot.AddComponent<EntityNpcAiConditionComponent>();
            }
            else
            {
                EntityBaseComponent cached_entity = slot.GetComponent<EntityBaseComponent>();
                cached_entity.set_entityid(npc_id);
            }
            slot.name = "Npc_" + EntityUtil.GetEntityId(npc_id) + "_" + npc.id;
            slot.transform.parent = Util.NpcRoot.transform;
            EntityUtil.PreInitEntity(slot);
            EntityNpcServerLogicComponent ret = slot.GetComponent<EntityNpcServerLogicComponent>();
            if ((int)NpcType.NpcType_Missile == npc_property.Type)
            {
                ret.SetAddProperty("OgranState", 0u);
            }

            ret.SetAddProperty("EntityName", npc_property.Name);
            ret.SetAddProperty("RolePos", npc.XYZ);
            ret.SetAddProperty("Direction", ConfigUtil.ConfigToEulerAngle(npc.dir));
            // The birth data is cloned, so later changes to the caller's NpcDef do not reach the
            // entity.
            ret.SetAddProperty("NpcBirthData", npc.Clone());
            // Level 0 means the level configured for the NPC.
            if (lev == 0)
                lev = npc_property.Level;
            ret.SetAddProperty("Level", lev);
            ret.SetAddProperty("LogicID", (uint)npc.id);

            EntityUtil.ForceSetPosition(ret, npc.XYZ);
            // Fresh type 1 sets the fixed birth exhibit; patrol NPCs of this type are turned to
            // face from their spawn point toward the player.
            if (npc.fresh_type == 1)
            {
                if ((int)NpcType.NpcType_Patrol == npc_property.Type)
                {
                    Vector3 player_pos = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());
                    SD_EntityAngle dir = new SD_EntityAngle((player_pos - npc.XYZ).normalized);
                    ret.SetAddProperty("Direction", dir.to_euler());
                }
                //固定出生动作
                ret.SetValueT<NpcBirthExhibit>("NpcBirthExhibit", (NpcBirthExhibit)npc_property.BirthExhibit);
            }
            // Initialization runs last so the entity starts with every property set above.
            EntityUtil.InitEntity(slot);
            return ret;
        }
    }
}
