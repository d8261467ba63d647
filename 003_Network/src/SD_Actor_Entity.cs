/*
 * Binds an opera actor to a scene entity held in EntityId and routes the actor's property and
 * transform calls to that entity. The entity is either created for the opera with a
 * SceneOperaActorEntity id, or an existing entity is attached through AttackExist. A created
 * entity comes from a display id, a copy of the main player or a custom role. OnDestroy tells the
 * two apart by the id's type, destroying only created entities and giving back a dragon baby taken
 * for the opera. Every accessor looks the entity up again through EntityManager, so with no entity
 * a call does nothing or returns zero or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SD_Actor_Entity : SD_Actor
{
    public const int CopyMainPlayerDispalyId = -10;

    protected ulong EntityId;

    #region ActorEntityId
    /// <summary>
    /// One counter is shared by all instances and incremented before use, so the first created
    /// actor gets counter value 1; MakeEntityID combines it with the SceneOperaActorEntity type.
    /// </summary>
    private static uint ActorEntityIdInc = 0;
    public static ulong getNewActorEntityId()
    {
        ActorEntityIdInc++;

        return EntityUtil.MakeEntityID(SceneEntryType.SceneOperaActorEntity, ActorEntityIdInc);
    }
    #endregion

    public override void OnDestroy()
    {
        // Only entities this actor created have the opera actor type; attached entities keep their
        // own type and are not destroyed here.
        var type = EntityUtil.GetEntityType(EntityId);
        if (type == SceneEntryType.SceneOperaActorEntity)
            clearOldEntity();

        var entity = getEntity();
        if (entity)
        {
            // Clears the ControlByOpera flag that AttackExist sets on a dragon baby.
            var dragbaby = entity.GetComponent<DragonBabyMoveComponent>();
            if (dragbaby)
            {
                dragbaby.ControlByOpera = false;
            }
        }
        base.OnDestroy();
    }

    private void clearOldEntity()
    {
        // Removes the entity for the current id from EntityManager's cache and resets EntityId, so
        // getEntity finds nothing until another entity is bound.
        EntityManager.Me.DestroyEntityCache(EntityId);

        EntityId = 0;
    }

    private EntityBaseComponent createSDActor(bool is_player)
    {
        // Takes a new id for every creation, even when a cached GameObject is reused.
        EntityId = getNewActorEntityId();
        // A cached GameObject with the matching component type is reused when one exists and only
        // needs its id replaced; otherwise EntityCreator builds a new one.
        GameObject obj = EntityComponentCache.FetchEntity(SceneEntryType.SceneOperaActorEntity,
            is_player ? typeof(PlayerBaseComponent) : typeof(NpcBaseComponent));
        if (null == obj)
        {
            obj = new GameObject();
            EntityCreator.CreateSDActorEntity(obj, EntityId, is_player);
        }
        else
        {
            EntityBaseComponent cp = obj.GetComponent<EntityBaseComponent>();
            cp.set_entityid(EntityId);
        }

        obj.name = "SDActorEntity_" + EntityUtil.GetEntityId(EntityId);
        CoreUtility.setGameObject_layer(obj.transform, LayerMask.NameToLayer("SDOpera"));

        EntityUtil.PreInitEntity(obj);
        EntityUtil.InitEntity(obj);
        if (Util.NpcRoot)
        {
            obj.transform.SetParent(Util.NpcRoot.transform);
        }

        return obj.GetComponent<EntityBaseComponent>();
    }

    public void CreateByEntityDispalyInfo(int displayId)
    {
        clearOldEntity();

        // A display id of 0 or below leaves the actor with no entity, because the old one was
        // already cleared above.
        if (displayId <= 0)
            return;

        EntityBaseComponent cp = createSDActor(false);

        MapNpc entity_info = new MapNpc();

        cp.SetValueT("LogicID", (uint)displayId);
    }
    public void CreateByCopyMainPlayer()
    {
        clearOldEntity();

        EntityBaseComponent cp = createSDActor(true);

        // Without RunHandler.Me the copy uses a fixed warrior look. Otherwise Role, ClothID and
        // MainWeaponID come from the main player, defaulting to Role_Warrior and 0, and nothing is
        // copied if there is no player component.
        if (null == RunHandler.Me)
        {
            cp.SetValueT("Role", Role.Role_Warrior);
            cp.SetValueT("ModelMeshName", "jianshinan1");
            cp.SetValueT("MainWeaponName", "jian1");
        }
        else
        {
            EntityBaseComponent ep = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (ep)
            {
                cp.SetValueT("Role", ep.GetValueT<Role>("Role", Role.Role_Warrior));
                cp.SetValueT("ClothID", ep.GetValueT<uint>("ClothID", 0));
                cp.SetValueT("MainWeaponID", ep.GetValueT<uint>("MainWeaponID", 0));
            }
        }
    }

    public void CreateByCustomPlayer(Role role, int ClothId, int MainWeaponId)
    {
        clearOldEntity();

        EntityBaseComponent cp = createSDActor(true);

        cp.SetValueT("Role", role);
        // The ids are cast to uint, so a negative value wraps; for example -1 becomes 4294967295.
        cp.SetValueT("ClothID", (uint)ClothId);
        cp.SetValueT("MainWeaponID", (uint)MainWeaponId);
    }

    public void AttackExist(ulong entity_id)
    {
        // Takes the id as given, without checking that the entity exists and without clearing a
        // previously created entity.
        EntityId = entity_id;
    }
    public void AttackExist(SceneEntryType entry_type, uint Id, string name)
    {
        // Main player and dragon baby are found from the player id. Other types use Id when it is
        // nonzero, accepted only if that entity exists; otherwise they look up by name, accepted
        // only if the found entity has the requested type.
        if (entry_type == SceneEntryType.SceneEntry_MainPlayer)
        {
            EntityId = EntityManager.Me.GetPlayerId();
        }
        else if (entry_type == SceneEntryType.SceneEntry_DragonBaby)
        {
            var baby_list = DragonBabyBaseComponent.FindByMaster(EntityManager.Me.GetPlayerId());
            if (baby_list.Count > 0)
            {
                // With several babies only the first in the list is used, and it stays under opera
                // control until this actor's OnDestroy.
                EntityId = baby_list[0].EntityID;
                baby_list[0].GetComponent<DragonBabyMoveComponent>().ControlByOpera = true;
            }
        }
        else if ( 0 != Id )
        {
            ulong idEntity = EntityUtil.MakeEntityID(entry_type, Id);
            if (null != EntityManager.Me.GetEntity(idEntity))
                EntityId = idEntity;
        }
        else
        {
            ulong idEntity = EntityManager.Me.GetEntityIdByName(name);
            if (idEntity != 0 && EntityUtil.GetEntityType(idEntity) == entry_type)
                EntityId = idEntity;
        }

        // If EntityId is still 0 and RunHandler.Me is absent, a copy of the main player is created
        // instead.
        if (0 == EntityId && null == RunHandler.Me)
            CreateByCopyMainPlayer();
    }

    public ulong getEntityId()
    {
        return EntityId;
    }
    public EntityBaseComponent getEntity()
    {
        return EntityManager.Me.GetEntityComponent<EntityBaseComponent>(EntityId);
    }

    #region property Lua Serialize

    public override void setInteger(string property, int value)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        UtilProperty up = entity.GetProperty(property);
        if (null == up || null == up.Value)
            return;

        // The int is cast to the property's current runtime type, and other types such as Int64 or
        // Single are left unchanged. Narrowing casts wrap in the default unchecked context, so 300
        // written to a Byte property stores 44.
        System.Type valueType = up.Value.GetType();
        if (typeof(System.Int32).Equals(valueType))
            up.SetT((System.Int32)value);

        else if (typeof(System.UInt32).Equals(valueType))
            up.SetT((System.UInt32)value);

        else if (typeof(System.UInt16).Equals(valueType))
            up.SetT((System.UInt16)value);

        else if (typeof(System.Int16).Equals(valueType))
            up.SetT((System.Int16)value);

        else if (typeof(System.Byte).Equals(valueType))
            up.SetT((System.Byte)value);

        else if (typeof(System.UInt64).Equals(valueType))
            up.SetT((System.UInt64)value);
    }

    public override int getInteger(string property)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return 0;

        object value = entity.GetPropertyValue(property);
        if (null != value)
        {
            try
            {
                // Convert.ToInt32 rounds halves to even, so 2.5 gives 2 and 3.5 gives 4; values
                // that can't be converted or that overflow fall through to 0.
                return System.Convert.ToInt32(value);
            }
            catch (System.Exception)
            {
            }
        }

        return 0;
    }

    public override void setString(string property, string value)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        UtilProperty up = entity.GetProperty(property);
        if (null == up || null == up.Value)
            return;

        System.Type valueType = up.Value.GetType();
        if (typeof(System.String).Equals(valueType))
            up.SetT((System.String)value);
    }

    public override string getString(string property)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return string.Empty;

        UtilProperty up = entity.GetProperty(property);
        if (null == up || null == up.Value)
            return string.Empty;

        System.Type valueType = up.Value.GetType();
        if (typeof(System.String).Equals(valueType))
            return (System.String)up.GetT<string>();

        return string.Empty;
    }

    public override void setFloat(string property, float value)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        UtilProperty up = entity.GetProperty(property);
        if (null == up || null == up.Value)
            return;

        System.Type valueType = up.Value.GetType();
        // An Int32 property takes the float truncated toward zero, so 2.9 stores 2 and -2.9 stores
        // -2.
        if (typeof(System.Single).Equals(valueType))
            up.SetT((System.Single)value);

        else if (typeof(System.Double).Equals(valueType))
            up.SetT((System.Double)value);

        else if (typeof(System.Int32).Equals(valueType))
            up.SetT((System.Int32)value);
    }

    public override float getFloat(string property)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return 0.0f;

        object value = entity.GetPropertyValue(property);
        if (null != value)
        {
            try
            {
                return System.Convert.ToSingle(value);
            }
            catch (System.Exception)
            {
            }
        }

        return 0.0f;
    }

    #endregion

    #region Position Transform

    public override Vector3 getWorldPostion()
    {
        EntityBaseComponent entity = getEntity();
        if (null != entity)
            return entity.transform.position;

        return base.getWorldPostion();
    }

    public override void setWorldPosition(Vector3 worldPosition)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

		// Both the RolePos property and the entity's placement are set, so its stored position and
		// its actual position match.
		entity.SetValueT<Vector3>( "RolePos", worldPosition );
		EntityUtil.ForceSetPosition( entity, worldPosition );
    }

    public override void setWorldRotationEuler(Vector3 eulerAngle)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        entity.transform.rotation = Quaternion.Euler(eulerAngle);
    }

    /// <summary>
    /// Entities ignore local position and rotation; only world placement applies.
    /// </summary>
    public override void setLocalPosition(Vector3 localPosition)
    {
    }

    public override void setLocalRotationEuler(Vector3 eulerAngle)
    {
    }

    public override void setLocalScale(float scale)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        // Scale goes through the ModelScale property rather than the transform.
        entity.SetValueT( "ModelScale", scale );
    }

    public override void lookAt(Vector3 worldPosition)
    {
        // Turns immediately; calling lookAt1 with false passes a non-immediate turn to
        // EntityTransComponent.
        lookAt1(worldPosition, true);
    }
    public virtual void lookAt1(Vector3 worldPosition, bool immd)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        EntityTransComponent comp = entity.GetComponent<EntityTransComponent>();
        if (null != comp)
        {
            comp.FaceToTarget(worldPosition, immd);
        }
        else
        {
            // Entities without EntityTransComponent, such as dragon babies, turn through
            // DragonBabyMoveComponent, which takes no immediate flag.
            var mdcomp = entity.GetComponent<DragonBabyMoveComponent>();
            if (mdcomp)
            {
                mdcomp.FaceToTarget(worldPosition);
            }
        }
    }

    public virtual void FollowPath(List<Vector3> path, bool arriveStop)
    {
        EntityBaseComponent entity = getEntity();
        if (null == entity)
            return;

        var comp = entity.GetComponent<EntityTransComponent>();
        if (null != comp)
        {
            comp.FollowPath(path);
            // arriveStop only applies to EntityTransComponent; the dragon baby branch ignores it.
            comp.ArrivedPlayStopAnim = arriveStop;
        }
        else
        {
            var mdcomp = entity.GetComponent<DragonBabyMoveComponent>();
            if (mdcomp)
            {
                mdcomp.FollowPath(path);
            }
        }
    }

    #endregion

    #region OnDrawGizmos
    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();

        // Sorts a copy so the order of the actor's own ActionList is left untouched.
        List<SD_Action> l_action_list = new List<SD_Action>(ActionList);
        l_action_list.Sort(
            delegate(SD_Action lho, SD_Action rho)
            {
                return lho.StartTime.CompareTo(rho.StartTime);
            }
        );

        ISD_Action_Entity_Path_Tracker lastPathAction = null;
        Gizmos.color = Color.yellow;
        // Draws a yellow line from each path action's end point to the next path action's start
        // point, in start-time order. Other actions in between are skipped without breaking the
        // chain.
        foreach (SD_Action action in l_action_list)
        {
            ISD_Action_Entity_Path_Tracker curPathAction = action as ISD_Action_Entity_Path_Tracker;
            if (null != curPathAction)
            {
                if (null != lastPathAction)
                {
                    Gizmos.DrawLine(lastPathAction.getEndPoint(), curPathAction.getStartPoint());
                }

                lastPathAction = curPathAction;
            }
        }
    }
    #endregion
}
