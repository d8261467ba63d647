/*
 * Exposes NPC helpers to Lua as the game_npc library and finds the Lua module for an NPC logic id.
 * OpenLib builds a new table holding AddBattlefieldNpc, PauseAllNpcAI and ResumeAllNpcAI. Pause
 * and resume set the NpcAiPause value on every entity that EntityManager enumerates, not only on
 * NPCs. AddBattlefieldNpc spawns an NPC beside a given entity, at the first point of a configured
 * global patrol or at a random offset around that entity.
 */
using System;
using System.Collections.Generic;
using ServerSingleInstance;
using UnityEngine;
using UniLua;

namespace ServerScript
{
    public static class GameNpcScript
    {
        #region npc lua 脚本2012-10-10

        public const string LIB_NAME        = "game_npc";

        public const string ScriptFunc_Die  = "Die";
        public const string ScriptFunc_Init = "Init";
        public const string ScriptFunc_Patrol = "Patrol";
        public const string ScriptFunc_AI = "AI";
        public const string ScriptFunc_AISkill = "AISkill";            

        public static UniLuaCSharpModule GetNpcModule(uint logic_id)
        {
            // For example, logic id 1005 looks up "server/npc/1005.lua".
            string lua_script = "server/npc/" + logic_id + ".lua";

            return UniLuaCSharpModule.Find(lua_script);
        }

        public static int OpenLib(ILuaState luaState)
        {
            NameFuncPair[] global_lib =
            {
                new NameFuncPair("AddBattlefieldNpc", lua_AddBattlefieldNpc),
                new NameFuncPair("PauseAllNpcAI", lua_PauseAllNpcAI),
                new NameFuncPair("ResumeAllNpcAI", lua_ResumeAllNpcAI),
            };

            luaState.L_NewLib(global_lib);
            // Returns 1 because one value, the new library table, is left on the Lua stack.
            return 1;
        }

        public static int lua_PauseAllNpcAI(ILuaState luaState)
        {
            EntityManager.Me.ForeachEntities(
                (entity ) => 
                {
                    entity.SetValueT("NpcAiPause", true);

                    return true;
                });

            // Returns 0 because nothing is pushed back to Lua.
            return 0;
        }

        public static int lua_ResumeAllNpcAI(ILuaState luaState)
        {
            EntityManager.Me.ForeachEntities(
                (entity) =>
                {
                    entity.SetValueT("NpcAiPause", false);

                    return true;
                });

            return 0;
        }

        public static int lua_AddBattlefieldNpc(ILuaState luaState)
        {
            // Takes five positional arguments in this order: source entity id, npc id, direction,
            // radius and global patrol id.
            ulong entity = luaState.L_CheckUInt64(1);
            int npc_id = luaState.L_CheckInteger(2);
            int npc_dir = luaState.L_CheckInteger(3);
            int npc_radius = luaState.L_CheckInteger(4);
            int patrol_id = luaState.L_CheckInteger(5);

            EntityBaseComponent entityCmpt = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entity);
            // If the source entity has no base component, nothing is spawned and nothing is
            // returned to Lua.
            if (null == entityCmpt)
                return 0;

            NpcDef npc = new NpcDef();
            npc.id = npc_id;
            // The NPC takes the source entity's current yaw, converted to config units.
            npc.dir = ConfigUtil.EulerAngleToConfig(entityCmpt.transform.eulerAngles.y);

            SceneConfig scene_conf = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)RunHandler.CurrentMapId);
            // Without a scene config for the current map, or a patrol with that id, npc.patrol
            // keeps the value NpcDef was created with.
            if (scene_conf != null)
            {
                PatrolPathDef path_def = scene_conf.getGlobalPatrol(patrol_id);

                if (path_def != null)
                {
                    npc.patrol = path_def.patrol;
                }
            }
            List<Vector3> patrol_path = new List<Vector3>();
            PatrolPath.parse_partol_list(patrol_path, npc.patrol);
            if (patrol_path.Count > 0)
            {
                // When the patrol yields any points, the NPC spawns on the first one.
                npc.XYZ = patrol_path[0];
            }
            else
            {
                Vector3 pos = entityCmpt.transform.position;
                // Otherwise it spawns within 1.5 units of the source entity on x and z, with y
                // unchanged.
                pos.x += UnityEngine.Random.Range(-1.5f, 1.5f);
                pos.z += UnityEngine.Random.Range(-1.5f, 1.5f);
                npc.XYZ = pos;
            }


            EntityComponent npc_cmpt = TSingleton<GameNpcManager>.Me.CreateNpc1(GameInstance.Me, npc, 0, (uint)npc_dir);

            if ( null != npc_cmpt ) 
            {
                // The creation event names the source entity as creator and reads the new NPC's
                // Level value, defaulting to 0.
                InstanceEventUtil.Event_CreateNpc(entityCmpt.EntityID, npc_cmpt.EntityID, (uint)npc.id, npc_cmpt.GetValueT<uint>("Level", 0), 0); 
            }

            return 0;
        }
        #endregion
    }
}
