/*
 * Exposes the client's entity system to Lua as a library table. OpenLib builds that table from
 * name/function pairs and adds integer constants for scene entry types, entity state indices and
 * bool state types, which scripts then pass back into the functions. Each Lua-facing function
 * reads its arguments by stack position, looks up the entity through EntityManager.Me and its
 * EntityBaseComponent, and pushes its results back. When no component is found, a getter returns a
 * type-appropriate default (false, 0 or an empty string) and a setter does nothing. The typed
 * setters write only when the property's current value already has the matching runtime type, and
 * they swallow exceptions.
 */
using System;
using UnityEngine;
using UniLua;
using System.Collections.Generic;

public class Entity_forlua {
	public const string LIB_NAME = "entity";

	public static int OpenLib(ILuaState luaState) {
		// Each pair maps a Lua-visible name to a handler; the names differ only for TriggerEvent,
		// which maps to lua_TriggerEntityEvent.
		NameFuncPair[] entity_funcs = {
				new NameFuncPair("MakeEntityId", lua_MakeEntityId),
				new NameFuncPair("GetPlayerId", lua_GetPlayerId),
				new NameFuncPair("ExistEntity", lua_ExistEntity),
				new NameFuncPair("GetValueInt", lua_GetValueInt),
				new NameFuncPair("SetValueInt", lua_SetValueInt),
				new NameFuncPair("GetValueUInt", lua_GetValueUInt),
				new NameFuncPair("SetValueUInt", lua_SetValueUInt),
				new NameFuncPair("GetValueBool", lua_GetValueBool),
				new NameFuncPair("SetValueBool", lua_SetValueBool),
				new NameFuncPair("GetValueString", lua_GetValueString),
				new NameFuncPair("SetValueString", lua_SetValueString),
				new NameFuncPair("GetValueUInt64", lua_GetValueUInt64),
				new NameFuncPair("SetValueUInt64", lua_SetValueUInt64),
				new NameFuncPair("GetEntityPosition", lua_GetEntityPosition),
				new NameFuncPair("SetEntityPosition", lua_SetEntityPosition),
				new NameFuncPair("HasEntityState", lua_HasEntityState),
				new NameFuncPair("SetEntityState", lua_SetEntityState),
				new NameFuncPair("HasBoolState", lua_HasBoolState),
				new NameFuncPair("TriggerEvent", lua_TriggerEntityEvent),
				new NameFuncPair("CreateNpc", lua_CreateNpc),
				new NameFuncPair("CreateServerAiNpc", lua_CreateServerAiNpc),
				new NameFuncPair("GetEntityDistanceToPoint", lua_GetEntityDistanceToPoint),
				new NameFuncPair("TalkBubble", lua_TalkBubble),
			}; 
		// L_NewLib leaves the new table on top of the stack. Each later PushInteger puts a value
		// above it, so SetField(-2, ...) targets the table and pops the value, leaving the table
		// on top for the next pair and for the final return.
		luaState.L_NewLib(entity_funcs);

		//实体类型
		luaState.PushInteger((int)SceneEntryType.SceneEntry_Invalid);
		luaState.SetField(-2, "SceneEntry_Invalid");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_Player);
		luaState.SetField(-2, "SceneEntry_Player");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_NPC);
		luaState.SetField(-2, "SceneEntry_NPC");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_LostPackage);
		luaState.SetField(-2, "SceneEntry_LostPackage");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_dart);
		luaState.SetField(-2, "SceneEntry_dart");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_Corpse);
		luaState.SetField(-2, "SceneEntry_Corpse");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_InstanceLostItem);
		luaState.SetField(-2, "SceneEntry_InstanceLostItem");

		luaState.PushInteger((int)SceneEntryType.SceneEntry_UI);
		luaState.SetField(-2, "SceneEntry_UI");

        luaState.PushInteger((int)SceneEntryType.SceneOperaActorEntity);
        luaState.SetField(-2, "SceneOperaActorEntity");

        luaState.PushInteger((int)SceneEntryType.SceneEntry_StoryNpc);
        luaState.SetField(-2, "SceneEntry_StoryNpc");

        luaState.PushInteger((int)SceneEntryType.SceneEntry_MainPlayer);
        luaState.SetField(-2, "SceneEntry_MainPlayer");

		//BOOL类型
		luaState.PushInteger(EntityStateIndex.ES_DEAD);
		luaState.SetField(-2, "ES_DEAD");

		luaState.PushInteger(EntityStateIndex.ES_JUMP);
		luaState.SetField(-2, "ES_JUMP");

		luaState.PushInteger(EntityStateIndex.ES_RIDE);
		luaState.SetField(-2, "ES_RIDE");

		luaState.PushInteger(EntityStateIndex.ES_CAN_USE_SKILL_CLIENT);
		luaState.SetField(-2, "ES_CAN_USE_SKILL_CLIENT");

		luaState.PushInteger(EntityStateIndex.ES_CAN_USE_ITEM_CLIENT);
		luaState.SetField(-2, "ES_CAN_USE_ITEM_CLIENT");

		luaState.PushInteger(EntityStateIndex.ES_SERVER_CONTROL_FLY);
		luaState.SetField(-2, "ES_SERVER_CONTROL_FLY");


		luaState.PushInteger(EntityStateIndex.ES_USEING_SKILL);
		luaState.SetField(-2, "ES_USEING_SKILL");
		luaState.PushInteger(EntityStateIndex.ES_NO_SHADOW);
		luaState.SetField(-2, "ES_NO_SHADOW");

		luaState.PushInteger(EntityStateIndex.ES_NO_MODEL_EFFECT);
		luaState.SetField(-2, "ES_NO_MODEL_EFFECT");

		luaState.PushInteger(EntityStateIndex.ES_SWITCH_SCENE_CANNOT_MOVE);
		luaState.SetField(-2, "ES_SWITCH_SCENE_CANNOT_MOVE");

		luaState.PushInteger((int)StateBoolType.StateBoolType_CannotMove);
		luaState.SetField(-2, "StateBoolType_CannotMove");
		luaState.PushInteger((int)StateBoolType.StateBoolType_CannotUseSkill);
		luaState.SetField(-2, "StateBoolType_CannotUseSkill");
		luaState.PushInteger((int)StateBoolType.StateBoolType_CannotUseItem);
		luaState.SetField(-2, "StateBoolType_CannotUseItem");

		luaState.PushInteger((int)StateBoolType.StateBoolType_God);
		luaState.SetField(-2, "StateBoolType_God");
		luaState.PushInteger((int)StateBoolType.StateBoolType_Hide);
		luaState.SetField(-2, "StateBoolType_Hide");
		luaState.PushInteger((int)StateBoolType.StateBoolType_Battle);
		luaState.SetField(-2, "StateBoolType_Battle");
		luaState.PushInteger((int)StateBoolType.StateBoolType_ShowStatueEffect);
		luaState.SetField(-2, "StateBoolType_ShowStatueEffect");
		luaState.PushInteger((int)StateBoolType.StateBoolType_ShowHide);
		luaState.SetField(-2, "StateBoolType_ShowHide");
		luaState.PushInteger((int)StateBoolType.StateBoolType_SeeHide);
		luaState.SetField(-2, "StateBoolType_SeeHide");
		luaState.PushInteger((int)StateBoolType.StateBoolType_AutoAttack);
		luaState.SetField(-2, "StateBoolType_AutoAttack");
		luaState.PushInteger((int)StateBoolType.StateBoolType_CannotRide);
		luaState.SetField(-2, "StateBoolType_CannotRide");
        luaState.PushInteger((int)StateBoolType.StateBoolType_ICanMoveAsIWish);
        luaState.SetField(-2, "StateBoolType_ICanMoveAsIWish");
        luaState.PushInteger((int)StateBoolType.StateBoolType_ICanUseSkillAsIWish);
        luaState.SetField(-2, "StateBoolType_ICanUseSkillAsIWish");
        luaState.PushInteger((int)StateBoolType.StateBoolType_IAmAwakeAsIWish);
        luaState.SetField(-2, "StateBoolType_IAmAwakeAsIWish");
        luaState.PushInteger((int)StateBoolType.StateBoolType_ICanTurnDemonAsIWish);
        luaState.SetField(-2, "StateBoolType_ICanTurnDemonAsIWish");
        luaState.PushInteger((int)StateBoolType.StateBoolType_CanNotTurnDemon);
        luaState.SetField(-2, "StateBoolType_CanNotTurnDemon");
        luaState.PushInteger((int)StateBoolType.StateBoolType_DontSubHp);
        luaState.SetField(-2, "StateBoolType_DontSubHp");
		// One result: the library table, still on top of the stack.
		return 1;
	}

	/// <summary>
	/// Both arguments are checked, so a non-integer raises a Lua error. The type integer is cast to
	/// SceneEntryType without a range check and combined by EntityUtil.MakeEntityID into the 64-bit
	/// id that the other functions take as argument 1.
	/// </summary>
	private static int lua_MakeEntityId(ILuaState luaState) {
		int entrytype = luaState.L_CheckInteger(1);
		uint entryid = luaState.L_CheckUnsigned(2);
		luaState.PushUInt64(EntityUtil.MakeEntityID((SceneEntryType)entrytype, entryid));
		return 1;
	}

	/// <summary>
	/// Takes no arguments and pushes the id as a 64-bit value, the same form the other functions
	/// accept.
	/// </summary>
	private static int lua_GetPlayerId(ILuaState luaState) {
		ulong playerid = EntityManager.Me.GetPlayerId();
		luaState.PushUInt64(playerid);
		return 1;
	}

	/// <summary>
	/// True whenever GetEntity finds anything for the id; unlike the getters below, this does not
	/// require an EntityBaseComponent.
	/// </summary>
	private static int lua_ExistEntity(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		luaState.PushBoolean(null != EntityManager.Me.GetEntity(entityid));
		return 1;
	}

	/// <summary>
	/// With no EntityBaseComponent this pushes false before reading argument 2, so a missing or
	/// non-string property name raises no error in that case; every getter here returns early the
	/// same way.
	/// </summary>
	private static int lua_GetValueBool(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushBoolean(false);
			return 1;
		}
		string propertyname = luaState.L_CheckString(2);
		luaState.PushBoolean(entityComponent.GetValueT<bool>(propertyname, false));
		return 1;
	}

	/// <summary>
	/// Argument 3 uses Lua truthiness rather than a check, so nil or a missing argument writes
	/// false, and any other value, including 0, writes true.
	/// </summary>
	private static int lua_SetValueBool(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}
		string propertyname = luaState.L_CheckString(2);
		bool value = luaState.ToBoolean(3);
		UtilProperty prop = entityComponent.GetProperty(propertyname);
		// A property whose value is null cannot be written by any setter here, because its type is
		// taken from the current value.
		if (null == prop || null == prop.Value) { return 0; }
		try {
			Type type = prop.Value.GetType();
			if (null == type) { return 0; }
			// The write happens only when the stored value is already a bool; for any other type
			// the call does nothing and, like every setter, returns no results.
			if (typeof(bool) == type) {
				prop.Value = value;
			}
		} catch (Exception) {
		}
		return 0;
	}

	private static int lua_GetValueInt(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushInteger(0);
			return 1;
		}
		string propertyname = luaState.L_CheckString(2);
		// Any property type is fetched as an object and converted below, unlike the GetValueT
		// getters.
		object val = entityComponent.GetPropertyValue(propertyname);
		int intVal = 0;
		try {
			// Convert.ToInt32 turns null into 0, parses numeric strings and converts numeric
			// types. A non-numeric string or an out-of-range value, such as a uint above
			// 2147483647, throws, and the catch leaves intVal at 0.
			intVal = Convert.ToInt32(val);
		} catch (Exception) {
		}

		luaState.PushInteger(intVal);
		return 1;
	}

	private static int lua_SetValueInt(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}
		string propertyname = luaState.L_CheckString(2);
		int value = luaState.L_CheckInteger(3);
		UtilProperty prop = entityComponent.GetProperty(propertyname);
		if (null == prop || null == prop.Value) { return 0; }
		try {
			Type type = prop.Value.GetType();
			if (null == type) { return 0; }
			// The int argument is narrowed to the stored type. Under the default unchecked
			// arithmetic an out-of-range value wraps: 300 stored into a byte property becomes 44,
			// and -1 into a uint becomes 4294967295. Any exception is swallowed, and any type
			// other than these four is left untouched.
			if (typeof(int) == type) {
				prop.Value = value;
			} else if (typeof(uint) == type) {
				prop.Value = (uint)value;
			} else if (typeof(ushort) == type) {
				prop.Value = (ushort)value;
			} else if (typeof(byte) == type) {
				prop.Value = (byte)value;
			}
		} catch (Exception) {
		}
		return 0;
	}

	private static int lua_GetValueUInt(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushUnsigned(0);
			return 1;
		}
		string propertyname = luaState.L_CheckString(2);
		// Goes through GetValueT with 0u as the fallback argument instead of converting the raw
		// value the way GetValueInt does.
		luaState.PushUnsigned(entityComponent.GetValueT<uint>(propertyname, 0u));
		return 1;
	}

	private static int lua_SetValueUInt(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}
		string propertyname = luaState.L_CheckString(2);
		uint value = luaState.L_CheckUnsigned(3);
		UtilProperty prop = entityComponent.GetProperty(propertyname);
		if (null == prop || null == prop.Value) { return 0; }
		try {
			Type type = prop.Value.GetType();
			if (null == type) { return 0; }
			// Only an exact uint match is written; an int-typed property is not updated here, even
			// though SetValueInt would accept the same number.
			if (typeof(uint) == type) {
				prop.Value = value;
			}
		} catch (Exception) {
		}
		return 0;
	}

	private static int lua_GetValueString(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushString("");
			return 1;
		}
		string propertyname = luaState.L_CheckString(2);
		object val = entityComponent.GetPropertyValue(propertyname);
		// Any property type is turned into text through ToString, so a bool true comes back as
		// "True". A null value and a missing entity both yield "".
		luaState.PushString(null == val ? "" : val.ToString());
		return 1;
	}

	private static int lua_SetValueString(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}
		string propertyname = luaState.L_CheckString(2);
		string value = luaState.L_CheckString(3);
		UtilProperty prop = entityComponent.GetProperty(propertyname);
		if (null == prop || null == prop.Value) {
			return 0;
		}
		try {
			Type type = prop.Value.GetType();
			if (null == type) { return 0; }
			// Only properties already holding a string are written; a numeric property cannot be
			// set from a string here.
			if (typeof(string) == type) {
				prop.Value = value;
			}
		} catch (Exception) {
		}
		return 0;
	}

	private static int lua_GetValueUInt64(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushUInt64(0);
			return 1;
		}
		string propertyname = luaState.L_CheckString(2);
		luaState.PushUInt64(entityComponent.GetValueT<ulong>(propertyname, 0ul));
		return 1;
	}

	private static int lua_SetValueUInt64(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}
		string propertyname = luaState.L_CheckString(2);
		ulong value = luaState.L_CheckUInt64(3);
		UtilProperty prop = entityComponent.GetProperty(propertyname);
		if (null == prop || null == prop.Value) {
			return 0;
		}
		try {
			Type type = prop.Value.GetType();
			if (null == type) { return 0; }
			if (typeof(ulong) == type) {
				prop.Value = value;
			}
		} catch (Exception) {
		}
		return 0;
	}

	/// <summary>
	/// Returns three separate numbers rather than a table, so Lua receives multiple results, e.g.
	/// local x, y, z = entity.GetEntityPosition(id).
	/// </summary>
	private static int lua_GetEntityPosition(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		Vector3 pos = EntityUtil.GetEntityPosition(entityid);
		luaState.PushNumber(pos.x);
		luaState.PushNumber(pos.y);
		luaState.PushNumber(pos.z);
		return 3;
	}

	private static int lua_SetEntityPosition(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		Vector3 vVec = Vector3.zero;
		vVec.x = (float)luaState.L_CheckNumber(2);
		vVec.y = (float)luaState.L_CheckNumber(3);
		vVec.z = (float)luaState.L_CheckNumber(4);
		// A target of exactly (0, 0, 0) is ignored. All three coordinates are still checked first,
		// so a missing one raises before this test.
		if (Vector3.zero == vVec) {
			return 0;
		}
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}

		// ForceSetPosition takes the component rather than the id, which is why the lookup above
		// is needed.
		EntityUtil.ForceSetPosition(entityComponent, vVec);
		return 0;
	}

	private static int lua_HasEntityState(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushBoolean(false);
			return 1;
		}
		// Argument 2 is meant to be one of the ES_* indices exported by OpenLib; it is read only
		// after the entity is found.
		luaState.PushBoolean(entityComponent.HasEntityState(luaState.L_CheckInteger(2)));
		return 1;
	}

	private static int lua_SetEntityState(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null != entityComponent) {
			// The flag uses Lua truthiness, so omitting argument 3 clears the state. With no
			// component, argument 2 is never validated.
			entityComponent.SetEntityState(luaState.L_CheckInteger(2), luaState.ToBoolean(3));
		}
		return 0;
	}

	private static int lua_HasBoolState(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			luaState.PushBoolean(false);
			return 1;
		}
		// The integer is cast to StateBoolType without a range check; the StateBoolType_*
		// constants from OpenLib supply valid values.
		luaState.PushBoolean(entityComponent.HasBoolState((StateBoolType)luaState.L_CheckInteger(2)));
		return 1;
	}

	private static int lua_TriggerEntityEvent(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityid);
		if (null == entityComponent) {
			return 0;
		}
		int eventId = luaState.L_CheckInteger(2);
		string evtParam = luaState.L_CheckString(3);
		// Argument 3 must be a string. TriggerEvent is reached only when it is empty, and then
		// receives null as its parameter.
		if (string.IsNullOrEmpty(evtParam)) {
			entityComponent.TriggerEvent(eventId, null);
		} else {
			return 0;
		}

		return 0;
	}


	/// <summary>
	/// Arguments are entry type, entry id and logic id. The id is read as a signed integer and cast
	/// to uint, so -1 becomes 4294967295. A zero id or logic id pushes 0 instead of an entity id.
	/// </summary>
	private static int lua_CreateNpc(ILuaState luaState) {
		int entryType = luaState.L_CheckInteger(1);
		uint entryId = (uint)luaState.L_CheckInteger(2);
		int npcLogicId = luaState.L_CheckInteger(3);
		if (0 == entryId || 0 == npcLogicId) {
			luaState.PushUInt64(0);
			return 1;
		}

		ulong npcEntityId = EntityUtil.MakeEntityID((SceneEntryType)entryType, entryId);
		// Clears whatever EntityManager holds under the computed id before a new or recycled
		// object takes that id.
		EntityManager.Me.DestroyEntityCache(npcEntityId);
		// Tries to reuse a cached object that carries both an NPC base component and a server
		// logic component.
		GameObject npc = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_NPC, typeof(NpcBaseComponent), typeof(EntityNpcServerLogicComponent)); 
		if (null == npc) {
			npc = new GameObject();
			// Only a freshly built object goes through EntityCreator.CreateNpc; a recycled one
			// already has its components and just receives the new id.
			EntityCreator.CreateNpc(npc, npcEntityId);
		} else {
			EntityBaseComponent e = npc.GetComponent<EntityBaseComponent>();
			e.set_entityid(npcEntityId);
		}
		// For example, entry id 12 and logic id 7 give "Npc_12_7".
		npc.name = "Npc_" + entryId.ToString() + "_" + npcLogicId.ToString();
		if (null != Util.NpcRoot) { npc.transform.SetParent(Util.NpcRoot.transform); }
		EntityUtil.PreInitEntity(npc);
		NpcBaseComponent npcComponent = npc.GetComponent<NpcBaseComponent>();
		// LogicID is written after PreInitEntity and before InitEntity, so initialisation sees the
		// requested logic id.
		npcComponent.SetValueT<uint>("LogicID", (uint)npcLogicId);
		EntityUtil.InitEntity(npc);
		// The pushed id is read back from the component rather than taken from npcEntityId.
		luaState.PushUInt64(npcComponent.EntityID);
		return 1;
	}

	/// <summary>
	/// Same layout as CreateNpc plus three coordinates. All six arguments are checked before the
	/// zero test, so missing coordinates raise even when the ids are 0.
	/// </summary>
	private static int lua_CreateServerAiNpc(ILuaState luaState) {
		int entryType = luaState.L_CheckInteger(1);
		uint entryId = (uint)luaState.L_CheckInteger(2);
		int npcLogicId = luaState.L_CheckInteger(3);
		Vector3 vVec = Vector3.zero;
		vVec.x = (float)luaState.L_CheckNumber(4);
		vVec.y = (float)luaState.L_CheckNumber(5);
		vVec.z = (float)luaState.L_CheckNumber(6);
		if (0 == entryId || 0 == npcLogicId) {
			luaState.PushUInt64(0);
			return 1;
		}
		ulong npcEntityId = EntityUtil.MakeEntityID((SceneEntryType)entryType, entryId);
		EntityManager.Me.DestroyEntityCache(npcEntityId);
		NpcDef npcDef = new NpcDef();
		npcDef.id = npcLogicId;
		npcDef.XYZ = vVec;
		// Creation is handed to ServerSingleInstance.GameNpcManager with an NpcDef holding only
		// the logic id and position; a null result reaches Lua as id 0.
		EntityNpcServerLogicComponent logicComponet = ServerSingleInstance.GameNpcManager.CreateServerAiNpc(npcDef, npcEntityId, 0u);
		if (null == logicComponet) {
			luaState.PushUInt64(0);
			return 1;
		}
		luaState.PushUInt64(logicComponet.EntityID);
		return 1;
	}

	private static int lua_GetEntityDistanceToPoint(ILuaState luaState) {
		ulong entityid = luaState.L_CheckUInt64(1);
		float x = (float)luaState.L_CheckNumber(2);
		float y = (float)luaState.L_CheckNumber(3);
		float z = (float)luaState.L_CheckNumber(4);
		Vector3 vEntityPos = EntityUtil.GetEntityPosition(entityid);
		// Straight-line distance: an entity at (0, 0, 0) and the point (3, 4, 0) give 5.
		luaState.PushNumber(Vector3.Distance(vEntityPos, new Vector3(x, y, z)));
		return 1;
	}

	private static int lua_TalkBubble(ILuaState luaState) {
		ulong entityID = luaState.L_CheckUInt64(1);
		// Id 0 is ignored. Any other id is forwarded without looking up the entity, as the global
		// OnNpcTalkBubble event with a KeyValuePair of id and text as its payload.
		if (0 == entityID) {
			return 0;
		}
		string content = luaState.L_CheckString(2);
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnNpcTalkBubble, new KeyValuePair<ulong, string>(entityID, content));
		return 0;
	}
}
