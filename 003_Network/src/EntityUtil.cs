/*
 * Static helpers shared by entity components. They provide the animation clip names and choose
 * among them, pack a scene entry type and id into one ulong entity id, and run lifecycle calls on
 * every EntityComponent of a GameObject. They also move a skinned mesh onto another skeleton, edit
 * bits of the "MoveFlag" property, query NavMesh paths and raycast ground points, and request
 * model and effect resources for dragon souls and NPCs. Most helpers read or write named
 * properties on an EntityComponent or find the entity through EntityManager.Me, so those
 * properties must exist first. MainPlayerBaseComponent adds its properties in OnPreInit, which is
 * why PreInitEntity has to run before InitEntity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EntityUtil
{
    /// <summary>
    /// Clip names looked up in an entity's Animation; the clip getters below test each name against
    /// the Animation before returning it, so these strings must match the clip names on the models.
    /// </summary>
    public const string Birth = "birth";
    public const string Idle = "idle";
    public const string Atid = "atid";
    public const string IdleLogin = "idle_login";
    public const string ShowLogin = "show_login";
    public const string RunNull = "run_null";
    public const string Run = "run";
    public const string Walk = "walk";
    public const string WalkNull = "walk_null";
    public const string Rush = "rush";
    public const string Lies = "lies";
    public const string Death = "death";
    public const string FlyStart = "fly_start";
    public const string FlyLoop = "fly_loop";
    public const string FlyOver = "fly_over";
    public const string Talk = "talk";
    public const string Hurt = "hurt";
    public const string HurtBack = "hurt_back";
    public const string HurtFloat = "hurt_float";
    public const string DeathBack = "death_back";
    public const string SkillBianShen = "skill_bianshen";
    public const string SkillBianHui = "skill_bianhui";

    public const float DeathDelayTime = 0.6f;              //死亡优先播放动作的bug的延迟时间;

    /// <summary>
    /// Indexed by the numeric value of Role; index 0 holds an empty name, so a role value of 0
    /// yields no model.
    /// </summary>
    public static string[] PlayerSkeletonName = { "", "jianshinan", "fashinv" };

    /// <summary>
    /// The uint cast sends any value at or past the array length to the empty-string branch, and a
    /// negative underlying value wraps to a large uint and lands there too, so this never indexes
    /// out of range.
    /// </summary>
    public static string GetModelName(Role role)
    {
        uint roleValue = (uint)role;
        if (roleValue >= PlayerSkeletonName.Length)
        {
            return "";
        }
        return PlayerSkeletonName[roleValue];
    }

    /// <summary>
    /// Does nothing when EntityManager has no EntityBaseComponent for the id.
    /// </summary>
    public static void TriggerEntityEvent(ulong entityId, int eventId, object arg)
    {
        EntityBaseComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityId);
        if (entity == null)
        {
            return;
        }
        entity.TriggerEvent(eventId, arg);
    }

    /// <summary>
    /// GetEntityType and GetEntityId split the id back with UnionTools.reduce, so the merge and
    /// reduce calls must stay paired for ids to round-trip.
    /// </summary>
    public static ulong MakeEntityID(SceneEntryType type, uint id)
    {
        return UnionTools.merge((uint)type, id);
    }

    public static SceneEntryType GetEntityType(ulong entityId)
    {
        uint type1 = 0, id1 = 0;
        UnionTools.reduce(entityId, out type1, out id1);
        return (SceneEntryType)type1;
    }

    public static uint GetEntityId(ulong entityId)
    {
        uint type1 = 0, id1 = 0;
        UnionTools.reduce(entityId, out type1, out id1);
        return id1;
    }

    /// <summary>
    /// Each component's exception is logged and the loop moves on, so one failing OnPreInit does
    /// not stop the rest of the components.
    /// </summary>
    public static void PreInitEntity(GameObject entity)
    {
        EntityComponent[] components = entity.GetComponents<EntityComponent>();
        foreach (EntityComponent component in components)
        {
            try
            {
                component.OnPreInit();
            }
            catch (System.Exception exp)
            {
                Debug.LogException(exp);
            }
        }
    }

    public static void InitEntity(GameObject entity)
    {
        EntityComponent[] components = entity.GetComponents<EntityComponent>();
        foreach (EntityComponent component in components)
        {
            try
            {
                component.OnInit();
            }
            catch (System.Exception exp)
            {
                Debug.LogException(exp);
            }
        }
    }

    /// <summary>
    /// After the loop, the event component and the property container each get a direct OnShutDown
    /// call when present; unlike the loop, these two calls are not wrapped in try/catch.
    /// </summary>
    public static void ShutDownEntity(GameObject entity)
    {
        EntityComponent[] components = entity.GetComponents<EntityComponent>();
        foreach (EntityComponent component in components)
        {
            try
            {
                component.OnShutDown();
            }
            catch (System.Exception exp)
            {
                Debug.LogException(exp);
            }
        }
        EntityEventComponent compEvent = entity.GetComponent<EntityEventComponent>();
        if (compEvent != null)
        {
            compEvent.OnShutDown();
        }
        EntityPropertyContainer compPropertyContainer = entity.GetComponent<EntityPropertyContainer>();
        if (compPropertyContainer != null)
        {
            compPropertyContainer.OnShutDown();
        }
    }

    /// <summary>
    /// Copies the first SkinnedMeshRenderer under meshObj, inactive children included, onto
    /// base_obj's own renderer. Returns false with nothing changed when meshObj is not a
    /// GameObject, has no skinned renderer, or base_obj has no SkinnedMeshRenderer.
    /// </summary>
    public static bool AttachMesh(GameObject base_obj, Object meshObj)
    {
        GameObject fromObject = meshObj as GameObject;
        if (null == fromObject)
        {
            return false;
        }
        var srcRenderers = fromObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (srcRenderers.Length <= 0)
        {
            return false;
        }
        SkinnedMeshRenderer renderSrc = srcRenderers[0];

        SkinnedMeshRenderer renderDest = base_obj.GetComponent<SkinnedMeshRenderer>();
        if (null == renderDest)
        {
            return false;
        }
        // Only active transforms are searched here, and base_obj's own transform is among them.
        Transform[] boneDestArr = base_obj.GetComponentsInChildren<Transform>();
        List<Transform> bonesDest = new List<Transform>();
        // Bones are rebound by transform name, and the first match wins; a source bone with no
        // same-named transform is left out of the array, so the destination hierarchy needs every
        // bone name the source mesh uses.
        foreach (Transform boneSrc in renderSrc.bones)
        {
            foreach (Transform boneCand in boneDestArr)
            {
                if (boneCand.name == boneSrc.name)
                {
                    bonesDest.Add(boneCand);
                    break;
                }
            }
        }

        renderDest.sharedMesh = srcRenderers[0].sharedMesh;
        renderDest.bones = bonesDest.ToArray();
        renderDest.sharedMaterial = srcRenderers[0].sharedMaterial;
        // This replaces the single material set on the line above with the source's full material
        // list.
        renderDest.sharedMaterials = srcRenderers[0].sharedMaterials;
        renderDest.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        renderDest.receiveShadows = false;
        // updateWhenOffscreen makes Unity recompute the skinned bounds even while the renderer is
        // off screen.
        renderDest.updateWhenOffscreen = true;

        return true;
    }

    /// <summary>
    /// Returns null when no EntityAvatarComponent is attached.
    /// </summary>
    public static IAvatarComponent GetEntityAvatarComponent(GameObject entity)
    {
        return entity.GetComponent<EntityAvatarComponent>() as IAvatarComponent;
    }

    public static void ForceSetPosition(EntityComponent entity, Vector3 position)
    {
        entity.transform.position = position;
    }

    /// <summary>
    /// Falls back to Vector3.zero, so an unknown entity and an entity at the origin look the same
    /// to callers.
    /// </summary>
    public static Vector3 GetEntityPosition(ulong entityId)
    {
        EntityBaseComponent entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(entityId);
        if (entity != null && null != entity.transform)
        {
            return entity.transform.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Unity's eulerAngles gives the yaw in the 0 to 360 range.
    /// </summary>
    public static float GetFaceAngle(EntityComponent entity)
    {
        return entity.transform.rotation.eulerAngles.y;
    }

    /// <summary>
    /// True when any bit of moveFlag is set. For example, a stored value of 0b0110 tested with
    /// 0b0010 gives true, and a moveFlag of 0 always gives false.
    /// </summary>
    public static bool HasMoveFlag(EntityComponent entity, uint moveFlag)
    {
        uint flag = entity.GetValueT<uint>("MoveFlag");
        if (flag == 0)
        {
            return false;
        }
        return 0 != (flag & moveFlag);
    }

    public static uint GetMoveFlag(EntityComponent entity)
    {
        return entity.GetValueT<uint>("MoveFlag");
    }

    public static void SetMoveFlag(EntityComponent entity, uint moveFlag)
    {
        entity.SetValueT<uint>("MoveFlag", moveFlag);
    }

    /// <summary>
    /// Returns 0 without writing when the property is missing, the same value as an empty flag set.
    /// The unboxing cast needs prop.Value to hold a uint. Example: 0b0101 | 0b0010 stores and
    /// returns 0b0111.
    /// </summary>
    public static uint AddMoveFlag(EntityComponent entity, uint moveFlag)
    {
        UtilProperty prop = entity.GetProperty("MoveFlag");
        if (prop == null)
        {
            return 0;
        }
        uint flag = (uint)prop.Value | moveFlag;
        prop.Value = flag;
        return flag;
    }

    /// <summary>
    /// Clears only the given bits; for example, 0b0111 &amp; ~0b0010 stores and returns 0b0101.
    /// </summary>
    public static uint SubMoveFlag(EntityComponent entity, uint moveFlag)
    {
        UtilProperty prop = entity.GetProperty("MoveFlag");
        if (prop == null)
        {
            return 0;
        }
        uint flag = (uint)prop.Value & (~moveFlag);
        prop.Value = flag;
        return flag;
    }

    /// <summary>
    /// Each name is read from compSrc and written to compDest under the same name, in the
    /// collection's enumeration order.
    /// </summary>
    public static void CopyProperties(EntityComponent compDest, EntityComponent compSrc, ICollection<string> properties)
    {
        foreach (string propertyName in properties)
        {
            compDest.SetProperty(propertyName, compSrc.GetPropertyValue(propertyName));
        }
    }

    /// <summary>
    /// Prefers run_null when the entity counts as unarmed: with no WeaponState property that means
    /// the current map field type is Rest, otherwise a WeaponState whose numeric value is 0. Next
    /// it tries run, and returns an empty string when there is no Animation or neither clip exists.
    /// </summary>
    public static string GetEntityRunClipName(EntityComponent entity)
    {
        UtilProperty prop = entity.GetProperty("WeaponState");
        if (prop == null)
        {
            MapFieldType mapFieldType = RunHandler.CurrentMapFieldType;
            Animation anim = entity.GetAnimation();
            if (null == anim)
            {
                return "";
            }

            if (MapFieldType.Rest == mapFieldType && null != anim[EntityUtil.RunNull])
            {
                return EntityUtil.RunNull;
            }
            if (null != anim[EntityUtil.Run])
            {
                return EntityUtil.Run;
            }
            return "";
        }
        else
        {
            Animation anim = entity.GetAnimation();
            if (null == anim)
            {
                return "";
            }
            if (0 == (uint)prop.GetT<PlayerWeaponState>() && null != anim[EntityUtil.RunNull])
            {
                return EntityUtil.RunNull;
            }
            if (null != anim[EntityUtil.Run])
            {
                return EntityUtil.Run;
            }
            return "";
        }
    }

    /// <summary>
    /// Same selection as GetEntityRunClipName, using walk_null and walk.
    /// </summary>
    public static string GetEntityWalkClipName(EntityComponent entity)
    {
        UtilProperty prop = entity.GetProperty("WeaponState");
        if (prop == null)
        {
            MapFieldType mapFieldType = RunHandler.CurrentMapFieldType;
            Animation anim = entity.GetAnimation();
            if (null == anim)
            {
                return "";
            }

            if (MapFieldType.Rest == mapFieldType && null != anim[EntityUtil.WalkNull])
            {
                return EntityUtil.WalkNull;
            }
            if (null != anim[EntityUtil.Walk])
            {
                return EntityUtil.Walk;
            }
            return "";
        }
        else
        {
            Animation anim = entity.GetAnimation();
            if (null == anim)
            {
                return "";
            }

            if (0 == (uint)prop.GetT<PlayerWeaponState>() && null != anim[EntityUtil.WalkNull])
            {
                return EntityUtil.WalkNull;
            }
            if (null != anim[EntityUtil.Walk])
            {
                return EntityUtil.Walk;
            }
            return "";
        }
    }

    /// <summary>
    /// With no WeaponState, picks idle on Rest maps, else atid, else idle. With WeaponState, picks
    /// idle_login for LoginState, idle for value 0, then atid, else an empty string. For example, a
    /// nonzero, non-login state with an atid clip gets atid.
    /// </summary>
    public static string GetEntityIdleClipName(EntityComponent entity)
    {
        UtilProperty prop = entity.GetProperty("WeaponState");
        if (prop == null)
        {
            MapFieldType mapFieldType = RunHandler.CurrentMapFieldType;
            Animation anim = entity.GetAnimation();
            if (null == anim)
            {
                return "";
            }

            if (MapFieldType.Rest == mapFieldType && null != anim[EntityUtil.Idle])
            {
                return EntityUtil.Idle;
            }
            if (null != anim[EntityUtil.Atid])
            {
                return EntityUtil.Atid;
            }
            // This branch returns idle without checking that the clip exists, unlike the
            // WeaponState branch.
            return EntityUtil.Idle;
        }
        else
        {
            Animation anim = entity.GetAnimation();
            if (null == anim)
            {
                return "";
            }

            if (prop.GetT<PlayerWeaponState>() == PlayerWeaponState.LoginState && null != anim[EntityUtil.IdleLogin])
            {
                return EntityUtil.IdleLogin;
            }
            if (0 == (uint)prop.GetT<PlayerWeaponState>() && null != anim[EntityUtil.Idle])
            {
                return EntityUtil.Idle;
            }
            if (null != anim[EntityUtil.Atid])
            {
                return EntityUtil.Atid;
            }

            return "";
        }
    }

    /// <summary>
    /// Rest maps get RestState and every other map field type gets FightState; once set, this
    /// property decides the clip getters' choice instead of the map type.
    /// </summary>
    public static void SetEntityWeaponState(EntityComponent entity)
    {
        MapFieldType mapType = RunHandler.CurrentMapFieldType;
        if (MapFieldType.Rest == mapType)
        {
            entity.SetValueT<PlayerWeaponState>("WeaponState", PlayerWeaponState.RestState);
        }
        else
        {
            entity.SetValueT<PlayerWeaponState>("WeaponState", PlayerWeaponState.FightState);
        }
    }

    /// <summary>
    /// Searches all NavMesh areas (mask -1) and accepts only a complete path, so a partial or
    /// invalid path leaves the list empty. The first corner is the start point and is dropped,
    /// which leaves only the waypoints still to reach.
    /// </summary>
    public static bool NavMeshFindPath(Vector3 src, Vector3 des, List<Vector3> path)
    {
        path.Clear();
        NavMeshPath naviPath = new NavMeshPath();
        NavMesh.CalculatePath(src, des, -1, naviPath);
        if (naviPath.status == NavMeshPathStatus.PathComplete && naviPath.corners.Length > 0)
        {
            path.AddRange(naviPath.corners);
        }
        //清除开始路径点
        if (path.Count > 0)
        {
            path.RemoveAt(0);
        }
        // A lone remaining corner within 0.01 of src means there is nowhere to move, so it reports
        // failure even though path still holds that point.
        if (1 == path.Count && Vector3.Distance(src, path[0]) < 0.01f)
        {
            return false;
        }
        return path.Count > 0;
    }

    /// <summary>
    /// Same as NavMeshFindPath, except that partial paths are also accepted, so the route can end
    /// at the reachable point nearest des.
    /// </summary>
    public static bool NavMeshFindPath1(Vector3 src, Vector3 des, List<Vector3> path)
    {
        path.Clear();
        NavMeshPath naviPath = new NavMeshPath();
        NavMesh.CalculatePath(src, des, -1, naviPath);
        if (naviPath.status != NavMeshPathStatus.PathInvalid && naviPath.corners.Length > 0)
        {
            path.AddRange(naviPath.corners);
        }
        //清除开始路径点
        if (path.Count > 0)
        {
            path.RemoveAt(0);
        }
        if (1 == path.Count && Vector3.Distance(src, path[0]) < 0.01f)
        {
            return false;
        }
        return path.Count > 0;
    }

    /// <summary>
    /// Casts from 1 unit above srcPos, pulled back 0.5 along the direction, against the Default and
    /// AirWall layers. From the hit point it casts a 2-unit ray down onto Default to find the
    /// ground. realPos stays srcPos unless it returns true. Example: src (0,0,0), des (10,0,0), air
    /// wall at ray distance 4 gives a hit at (3.5,1,0), moved back to (2.9,1,0), with ground at
    /// (2.9,0,0).
    /// </summary>
    public static bool GetFirstHitPoint(Vector3 srcPos, Vector3 desPos, out Vector3 realPos)
    {
        realPos = srcPos;
        Vector3 hitPos = desPos;
        int layerMask = LayerDefine.MakeMask("Default", "AirWall");
        Vector3 dir = desPos - srcPos;
        float distance = dir.magnitude;
        Vector3 dirnorm = dir.normalized;
        Ray ray = new Ray(srcPos + Vector3.up + dirnorm * -0.5f, dirnorm);
        RaycastHit hitInfo;
        // If nothing is hit along the way, it returns false; an unobstructed line also reports
        // false.
        if (Physics.Raycast(ray, out hitInfo, distance, layerMask))
        {
            if (hitInfo.distance < distance)
            {
                hitPos = hitInfo.point;
                if (hitInfo.transform.gameObject.layer == LayerMask.NameToLayer("AirWall"))//如果是空气墙
                {
                    // An air wall hit within 0.5 of the ray origin counts as blocked in place, so
                    // there is no movement.
                    if (hitInfo.distance > 0.5f)
                    {
                        hitPos -= dirnorm * 0.6f;
                    }
                    else
                    {
                        realPos = srcPos;
                        return false;
                    }
                }
            }
            else
            {
                hitPos = desPos + Vector3.up;
            }
            ray = new Ray(hitPos, Vector3.down);
            // No Default ground within 2 units below the point means failure, and realPos stays
            // srcPos.
            if (Physics.Raycast(ray, out hitInfo, 2.0f, LayerDefine.MakeMask("Default")))
            {
                hitPos = hitInfo.point;
            }
            else
            {
                return false;
            }

            realPos = hitPos;
            return true;
        }
        return false;
    }

    /// <summary>
    /// For each id, requests the prefab of the display entry for the role and, when show info
    /// exists for that model, its effect asset bundle. A null array, unknown entries, roles other
    /// than warrior or rabbi, and missing model names are skipped.
    /// </summary>
    public static void RequestLoadDragonSoulResource(ushort[] dragon_ids, Role role)
    {
        if (null != dragon_ids)
        {
            foreach (ushort dragon_id in dragon_ids)
            {
                DragonSoulEntry entry = RCD.DragonSoulEntry(dragon_id);
                if (null != entry)
                {
                    EntityDisplayInfo entity = null;
                    if (Role.Role_Warrior == role)
                    {
                        entity = RCD.EntityDisplayInfo((int)entry.EntityDisplayId_Warrior);
                    }
                    else if (Role.Role_Rabbi == role)
                    {
                        entity = RCD.EntityDisplayInfo((int)entry.EntityDisplayId_Rabbi);
                    }
                    else
                    {
                        continue;
                    }

                    if (null != entity && !string.IsNullOrEmpty(entity.ModelName))
                    {
                        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, entity.ModelName);
                        DragonSoulShowInfo info = RCD.DragonSoulShowInfo(entity.ModelName);
                        if (null != info)
                        {
                            EffectResourceDatabase.Me.RequestAssetBundle(info.EffectPackageName);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sex_Num is returned for every other role and serves as the no-match value.
    /// </summary>
    public static Sex GetSexByRole(Role role)
    {
        if (Role.Role_Warrior == role)
        {
            return Sex.Sex_Male;
        }
        else if (Role.Role_Rabbi == role)
        {
            return Sex.Sex_Female;
        }
        return Sex.Sex_Num;
    }

    /// <summary>
    /// Requests the role's model for one dragon soul and calls preload_cache on its ResourceState
    /// if one exists. Each nonzero skill id is mapped through the soul's SkillChangeId table, and
    /// ids with no mapping or a NewSkillId of 0 are dropped. The rest are queued at level 1 on one
    /// SkillPrepareLoader, which receives loading_count.
    /// </summary>
    public static void RequestLoadDragonSoulResource(ushort ds_id, Role role, List<ushort> skill_ids, bool loading_count = false)
    {
        DragonSoulEntry entry = RCD.DragonSoulEntry(ds_id);
        if (null == entry)
        {
            return;
        }

        EntityDisplayInfo entity = null;
        if (Role.Role_Warrior == role)
        {
            entity = RCD.EntityDisplayInfo((int)entry.EntityDisplayId_Warrior);
        }
        else if (Role.Role_Rabbi == role)
        {
            entity = RCD.EntityDisplayInfo((int)entry.EntityDisplayId_Rabbi);
        }
        else
        {
            return;
        }
        if (null == entity || string.IsNullOrEmpty(entity.ModelName))
        {
            return;
        }

        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, entity.ModelName);
        ResourceState state = ResourceDatabase.Me.GetResourceState(ResType.prefab_entity, entity.ModelName);
        if (null != state)
        {
            state.preload_cache();
        }

        if (null != skill_ids && skill_ids.Count > 0)
        {
            SkillPrepareLoader loader = new SkillPrepareLoader();
            loader.model_name = entity.ModelName;
            foreach (ushort skillId in skill_ids)
            {
                if (0 == skillId)
                {
                    continue;
                }
                DragonSoulSkillChange change = RCD.DragonSoulSkillChange(entry.SkillChangeId, skillId);
                if (null == change || 0 == change.NewSkillId)
                {
                    continue;
                }

                SkillKey skill = new SkillKey();
                skill.id = change.NewSkillId;
                skill.level = 1;
                loader.Skills.Add(skill);
            }

            loader.PrepareLoad(loading_count);
        }
    }

    /// <summary>
    /// Returns true, meaning nothing to wait for, when there is no entry, no display info for the
    /// role, no model name or no resource state. It returns false only while an existing state's
    /// resObject is still null.
    /// </summary>
    public static bool IsDragonSoulResourceLoaded(ushort ds_id, Role role)
    {
        DragonSoulEntry entry = RCD.DragonSoulEntry(ds_id);
        if (null == entry)
        {
            return true;
        }

        EntityDisplayInfo entity = null;
        if (Role.Role_Warrior == role)
        {
            entity = RCD.EntityDisplayInfo((int)entry.EntityDisplayId_Warrior);
        }
        else if (Role.Role_Rabbi == role)
        {
            entity = RCD.EntityDisplayInfo((int)entry.EntityDisplayId_Rabbi);
        }
        else
        {
            return true;
        }
        if (null == entity || string.IsNullOrEmpty(entity.ModelName))
        {
            return true;
        }

        ResourceState state = ResourceDatabase.Me.GetResourceState(ResType.prefab_entity, entity.ModelName);
        if (null == state)
        {
            return true;
        }
        return null != state.resObject;
    }

    /// <summary>
    /// Requests the NPC model by display id. When incEffect is set, it also requests the effects
    /// gathered from the model's events and the three organ effect lists of the exhibit entry with
    /// the same id.
    /// </summary>
    public static void RequestLoadNpc(int id, bool incEffect, bool loading_count = false)
    {
        EntityDisplayInfo entity = RCD.EntityDisplayInfo(id);
        if (null == entity || string.IsNullOrEmpty(entity.ModelName))
        {
            return;
        }

        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, entity.ModelName);
        if (incEffect)
        {
            List<string> effects = new List<string>();
            SkillPrepareLoader.GartherModelEventEffect(entity.ModelName, effects);
            foreach (string effectName in effects)
            {
                EffectResourceDatabase.Me.RequestResource(effectName, null, null, true);
            }

            NpcExhibitEffect exhibitEntry = RCD.NpcExhibitEffect((uint)id);
            if (null != exhibitEntry)
            {
                EffectResourceDatabase.Me.RequestResourceList(exhibitEntry.OrganAlwaysEffectList, 1.0f, loading_count);
                EffectResourceDatabase.Me.RequestResourceList(exhibitEntry.OrganActiveEffectList, 1.0f, loading_count);
                EffectResourceDatabase.Me.RequestResourceList(exhibitEntry.OrganDeactiveEffectList, 1.0f, loading_count);
            }
        }
    }
}
