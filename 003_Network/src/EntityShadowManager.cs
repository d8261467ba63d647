/*
 * Keeps terrain decal shadows under living players, story NPCs and NPCs that have an avatar, with
 * decals keyed by entity id in the decal base class. Awake sets the decal limits and publishes the
 * instance in Me. Start builds the mesh, scans existing entities and subscribes to the global
 * run-handler enter and leave events. Entering rebuilds the mesh and rescans, switching to
 * physics-only ray casting on listed maps. Leaving clears every decal and deactivates the object.
 */
using UnityEngine;

//管理场景中实体的阴影
public class EntityShadowManager : FxSimpleTerrainDecal {

	public static EntityShadowManager Me = null;

	public const float SHADOW_RADIUS = 6.0f;

	/// <summary>
	/// Eligibility rule: no base component or a dead state means no shadow. Players and story NPCs
	/// always qualify, NPCs only once their avatar exists, and every other entity type is refused.
	/// </summary>
	protected virtual bool	has_shadow(ulong id)
	{
		EntityBaseComponent comp_entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(id);
		
		if (null == comp_entity)
			return false;

		if (comp_entity.HasEntityState(EntityStateIndex.ES_DEAD))
			return false;

		SceneEntryType enType = EntityUtil.GetEntityType(id);

		if(SceneEntryType.SceneEntry_Player == enType || SceneEntryType.SceneEntry_StoryNpc == enType) {
			return true;
		}
		
		if(SceneEntryType.SceneEntry_NPC == enType) {
			EntityAvatarComponent comp = EntityManager.Me.GetEntityComponent<EntityAvatarComponent>(id);
			if (null == comp || null == comp.GetAvatar())
				return false;

			return true;
		}
		
		return false;
	}
	
	public  void    SetEntityShadow(ulong id,Vector3 pos)
	{
		// Eligibility is checked again on every position update, so a dead entity's decal stops
		// moving, though it is not removed here.
		if (!has_shadow (id))
			return;

		if (!this.enabled)
			return;

		SetDecalPosition (id, pos);
	}

	public  void    RemoveEntityShadow(ulong id)
	{
		RemoveDecal (id);
	}
	
	public  void    AddEntityShadow(ulong id)
	{
		EntityBaseComponent comp_entity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(id);
		if (null != comp_entity) {
			ForeachEntities_SetShadow(comp_entity);
		}
	}
	
	/// <summary>
	/// 当前场景中的实体，如果是可显示的，有阴影
	/// </summary>
	private void GatherExistEntities()
	{
		EntityManager.Me.ForeachEntities (new ForeachEntityExec (ForeachEntities_SetShadow));
	}

	protected virtual bool ForeachEntities_SetShadow(EntityComponent entity)
	{
		if (!has_shadow (entity.EntityID))
			return true;

		// Only entities on the "Entity" layer get a shadow during scans; SetEntityShadow itself
		// does not check the layer.
		if(entity.gameObject.layer == LayerMask.NameToLayer("Entity"))
			SetEntityShadow(entity.EntityID, entity.transform.position);

		return true;
	}

    /// <summary>
    /// Map resource names for which OnRunHandlerEnter turns on OnlyPhysicsRayCast.
    /// </summary>
    private static string[] OnlyPhysicsRayCastMap = new string[]{
		"battlefield_01", "pvp_01"
	};
	protected virtual void Awake()
	{
		// Set in Awake so the limits are in place before Start calls ReCreateMesh.
		m_DECAL_OFFSET = 0.01f;
		m_MAX_DECAL = 80;	//最多数目
		RADIUS = SHADOW_RADIUS;				//覆盖的半径
		
		Me = this;
	}

	public override void Start()
	{
		base.Start ();

		ReCreateMesh ();
		
		GatherExistEntities ();
		
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.RunHandler_Enter, new UtilEventHandler(OnRunHandlerEnter));
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.RunHandler_Leave, new UtilEventHandler(OnRunHandlerLeave));
	}

	protected int		m_FrameCount;

	private void OnRunHandlerEnter(object arg){

		gameObject.SetActive (true);
		
		// Reset on every enter so a previous map's setting does not carry over when the new map is
		// not listed.
		OnlyPhysicsRayCast = false;
		MainPlayerBaseComponent main = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent> ();
		if (main) {
			uint mapId = main.GetValueT<uint>("MapID", 0);
			MapData map = RCD.MapData(mapId);
			if(map != null && System.Array.IndexOf(OnlyPhysicsRayCastMap, map.ResourceName) >= 0){
				OnlyPhysicsRayCast = true;
			}
		}

		ReCreateMesh ();
		
		GatherExistEntities ();
	}

	private void OnRunHandlerLeave(object arg){

		ClearAll();
		
		gameObject.SetActive (false);
	}

	public override void LateUpdate () {
		base.LateUpdate ();
	}
}
