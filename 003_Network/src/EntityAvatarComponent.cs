/*
 * Builds an entity's visible body from its properties: a skeleton prefab, a mesh attached onto it,
 * and main and vice weapons parented to named nodes found under the skeleton. Each slot is tracked
 * by one BodyPartObject. A property change first tries EntityResourceCache; otherwise it marks the
 * slot loading and asks ResourceDatabase, passing EntityID so that a static callback can find the
 * component again. A load result is applied only if the slot is still loading that same resource
 * name, so cancelled or replaced requests are dropped. Swapping the skeleton detaches the weapons
 * and clears the node lookup, then RefreshSubPart binds weapons and mesh to the new skeleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EntityAvatarComponent(角色)组装角色外观,模型等 得到实例上的RootNode
/// </summary>
[EntityComponentAttribute(typeof(IAvatarComponent))]
public class EntityAvatarComponent : EntityComponent, IAvatarComponent
{
	//________________________________________________________________________________
	#region IAvatarComponent成员
	public GameObject _GetAvatar()
	{
		// The skeleton object is the avatar root. This returns null until a skeleton has been
		// applied, and again after shutdown empties the part list.
		BodyPartObject skeleton_part = get_part(AvatarBodyPart.Body_Skeleton);
		if(null != skeleton_part){
			return skeleton_part.obj;
		}

		//none
		return null;
	}
	/// <summary>
	/// Looks up a named Transform and keeps it in m_VirtualNodes. A cached entry that Unity now
	/// reports as null, because its object was destroyed, is dropped and searched for again. For
	/// example, the first call for "sheath" searches from this transform, and later calls hit the
	/// dictionary until SkeletonDetached or _RemoveBodyPartVirtualNode clears the entry.
	/// </summary>
	public Transform _GetVirtualNode(string node_name)
	{
		if (string.IsNullOrEmpty(node_name)) {
			return null;
		}

		Transform tf = null;
		m_VirtualNodes.TryGetValue(node_name, out tf);

		// tran maybe null, because skeleton has changed.
		if(null != tf){
			return tf;
		}
		else{
			m_VirtualNodes.Remove(node_name);
		}

		// search node
		tf = CoreUtility.findTransformX(transform, node_name);
		// Only a found Transform is cached, so an empty name or a miss returns null and is
		// searched again on the next call.
		if (tf) {
			m_VirtualNodes.Add(node_name, tf);
		}

		return tf;
	}
	#endregion

	//________________________________________________________________________________
	public override void OnInit ()
	{
		//清理(表现层初始化)
		m_BodyPartObjects.Clear();
		m_VirtualNodes.Clear();

		//connect property
		ConnectProperty("ModelName", OnModelNameChanged);
		// ModelScale has no initial call below, because _ChangeAvatarSkeleton reads ModelScale
		// itself when a skeleton is applied.
		ConnectProperty("ModelScale", OnScaleChanged);
		ConnectProperty("ModelMeshName", OnModelMeshNameChanged);
		ConnectProperty("MainWeaponName", OnWeaponNameChanged);
		// Both weapon properties share one handler, which picks the slot from the property id.
		ConnectProperty("ViceWeaponName", OnWeaponNameChanged);

		//first set data
		OnModelNameChanged("ModelName", null, GetPropertyValue("ModelName"));
		// Current values are fed in with a null old value, so parts set before init get built. The
		// mesh callback copes with arriving before the skeleton.
		OnModelMeshNameChanged("ModelMeshName", null, GetPropertyValue("ModelMeshName"));
		OnWeaponNameChanged("MainWeaponName", null, GetPropertyValue("MainWeaponName"));
		OnWeaponNameChanged("ViceWeaponName", null, GetPropertyValue("ViceWeaponName"));
	}

	/// <summary>
	/// Weapons are first detached from the skeleton, which clears the nodes and raises
	/// OnAvatarDetached. Then the skeleton and both weapons go back to EntityResourceCache, keyed
	/// by object name. That name was set to the resource name, so a later FetchEntity can reuse
	/// them. The mesh is not cached, and every record is then dropped.
	/// </summary>
	public override void OnShutDown ()
	{
		SkeletonDetached();

		//缓存
		BodyPartObject body_part = get_part(AvatarBodyPart.Body_Skeleton);
		if(null != body_part && body_part.obj){
			// The skeleton is unparented from this entity before caching. The weapons were already
			// unparented by SkeletonDetached.
			body_part.obj.transform.SetParent(null);
			EntityResourceCache.CacheEntity(body_part.obj.name, body_part.obj);
		}
		
		body_part = get_part(AvatarBodyPart.MainWeapon);
		if(null != body_part && body_part.obj){
			EntityResourceCache.CacheEntity(body_part.obj.name, body_part.obj);
		}

		body_part = get_part(AvatarBodyPart.ViceWeapon);
		if(null != body_part && body_part.obj){
			EntityResourceCache.CacheEntity(body_part.obj.name, body_part.obj);
		}

		//清理(表现层初始化)
		m_BodyPartObjects.Clear();
		m_VirtualNodes.Clear();
	}

	//________________________________________________________________________________
	#region
	public class BodyPartObject
	{
		/// <summary>
		/// The list holds at most one record per slot, because every place that creates a record
		/// checks get_part first.
		/// </summary>
		public AvatarBodyPart part;
		public GameObject obj;
		/// <summary>
		/// This is the node the weapon was parented to; only weapon slots set it.
		/// </summary>
		public Transform virtual_node;

		/// <summary>
		/// isLoading and resName together identify the outstanding request that a load callback
		/// must match.
		/// </summary>
		public bool isLoading = false;
		public string resName = "";
		public BodyPartObject (){}
	}
	
	protected List<BodyPartObject> m_BodyPartObjects = new List<BodyPartObject>();
	/// <summary>
	/// A linear search that returns the slot's record, or null if none has been created yet.
	/// </summary>
	public BodyPartObject get_part(AvatarBodyPart part)
	{
		foreach (BodyPartObject part_obj in m_BodyPartObjects) 
		{
			if (part == part_obj.part)
				return part_obj;
		}

		return null;
	}
	
	/// <summary>
	/// Blanks the name and clears the loading flag, so the pending callback's lookup fails and its
	/// result is ignored. The object already shown stays. For example, if skeleton "A" is loading
	/// and ModelName becomes empty, get_part(Body_Skeleton, "A", true) later returns null.
	/// </summary>
	public void cancel_part_loading(AvatarBodyPart part)
	{
		BodyPartObject part_obj = get_part(part);
		if (part_obj != null) 
		{
			part_obj.resName = "";
			part_obj.isLoading = false;
		}
	}
	
	/// <summary>
	/// Matches slot, resource name and loading flag together. The load callbacks use it to discard
	/// stale results.
	/// </summary>
	private BodyPartObject get_part(AvatarBodyPart part, string resName, bool isLoading)
	{
		foreach (BodyPartObject part_obj in m_BodyPartObjects) 
		{
			if (part == part_obj.part && resName == part_obj.resName && part_obj.isLoading == isLoading)
				return part_obj;
		}
		return null;
	}

	//身体架构发生变化，武器加载资源也必须从头开始
	void SkeletonDetached()
	{
		// Cached nodes belong to the outgoing skeleton, so the lookup must start fresh.
		m_VirtualNodes.Clear();
		
		AvatarBodyPart[] parts = {AvatarBodyPart.MainWeapon, AvatarBodyPart.ViceWeapon};
		foreach(AvatarBodyPart part in parts)
		{
			BodyPartObject part_obj = get_part(part);
			if (null != part_obj) {
				if (null != part_obj.obj) {
					// Weapons are unparented so they outlive the departing skeleton.
					// RefreshSubPart parents them again.
					part_obj.obj.transform.parent = null;
				}
			}
		}
		
		TriggerEvent((int)EntityEvent.OnAvatarDetached, null);
	}

	//更新子部件
	void RefreshSubPart()
	{
		AvatarBodyPart[] parts = {AvatarBodyPart.MainWeapon, AvatarBodyPart.ViceWeapon};
		foreach(AvatarBodyPart part in parts)
		{
			BodyPartObject part_obj = get_part(part);
			if (null == part_obj) {
				continue;
			}

			if (null == part_obj.obj) {
				continue;
			}

			// The main weapon is rebound, and OnWeaponAttached raised, only when it has no stored
			// node. The vice weapon is rebound on every refresh.
			if (AvatarBodyPart.MainWeapon == part) {
				//table state cache
				if(null == part_obj.virtual_node)
				{
					part_obj.virtual_node = get_virtual_node(part);

					part_obj.obj.transform.parent = part_obj.virtual_node.transform;

					TriggerEvent((int)EntityEvent.OnWeaponAttached, AvatarBodyPart.MainWeapon);
				}
			}
			else {
                part_obj.virtual_node = get_virtual_node(part);
				part_obj.obj.transform.parent = part_obj.virtual_node.transform;
			}

			CoreUtility.clearLocalTransform(part_obj.obj.transform);
		}

		BodyPartObject mesh_part = get_part(AvatarBodyPart.Body_Mesh);
		BodyPartObject skelton_part = get_part(AvatarBodyPart.Body_Skeleton);
		// The mesh is attached here only when both parts exist and the mesh has loaded. A mesh
		// that loads later is attached by OnAvatarMeshResourceLoaded.
		if(null != mesh_part && null != skelton_part){

			if(null != mesh_part.obj){
				EntityUtil.AttachMesh(skelton_part.obj, mesh_part.obj);
			}
		}
		// Listeners receive the skeleton's resource name.
		TriggerEvent((int)EntityEvent.OnAvatarAttached, skelton_part.resName);
	}
	#endregion
	
	
	//________________________________________________________________________________
	/// Body_Skeleton
	static void OnAvatarSkeletonResourceLoadedHandler(ResourceState resState, object userData)
	{
		// This is static because the request carries only EntityID as userData. If the entity's
		// component no longer exists, the result is dropped.
		EntityAvatarComponent avatarComponent = EntityManager.Me.GetEntityComponent<EntityAvatarComponent>((UInt64)userData);
		if (avatarComponent)
			avatarComponent.OnAvatarSkeletonResourceLoaded(resState, null);
	}

	void OnAvatarSkeletonResourceLoaded(ResourceState resState, object userData)
	{
		if (null == resState || null == resState.resObject)
			return;

		// Only a record still loading this exact name is accepted, which drops the results of
		// cancelled or replaced requests.
		BodyPartObject partObject = get_part(AvatarBodyPart.Body_Skeleton, resState.resName, true);
		if (null == partObject)
			return;

		// The skeleton takes the object from acquire, whereas the mesh path uses resObject
		// directly.
		_ChangeAvatarSkeleton(partObject, resState.resName, resState.acquire<GameObject>());
	}

	/// <summary>
	/// The order matters. The old skeleton is unparented, the weapons are detached, and the old
	/// skeleton is cached. Only then is the new object placed, layered, scaled and refreshed. A
	/// null obj leaves no skeleton at all.
	/// </summary>
	void _ChangeAvatarSkeleton(BodyPartObject partObject, string resName, GameObject obj)
	{
		partObject.isLoading = false;
		if (null != partObject.obj)
		{
			partObject.obj.transform.parent = null;
			SkeletonDetached();

			EntityResourceCache.CacheEntity(partObject.obj.name, partObject.obj);

			partObject.obj = null;
		}
		
		partObject.obj = obj;
		if (null == partObject.obj) {
			return;
		}

		// Naming it after the resource lets removal cache it under the key that FetchEntity is
		// later called with.
		partObject.obj.name = partObject.resName;
		CoreUtility.setGameObject_layer(partObject.obj.transform, this.gameObject.layer);
		CoreUtility.changeTransformParent(partObject.obj.transform, this.transform);

		CoreUtility.clearLocalTransform(partObject.obj.transform);

		//物体缩放
		float model_scale = GetValueT<float>("ModelScale",1.0f);
		// ModelScale defaults to 1 when unset. For example, 1.5 gives a localScale of (1.5, 1.5,
		// 1.5).
		partObject.obj.transform.localScale = Vector3.one * model_scale;

		// Rebinds the weapons and the mesh to the new skeleton and raises OnAvatarAttached.
		RefreshSubPart();
	}

	void OnModelNameChanged(string PropertyID, object oldValue, object newValue)
	{
		String model_name = (String)newValue;
		#region 赋空处理
		// A null or empty name only cancels a pending load; the current skeleton stays.
		if( string.IsNullOrEmpty(model_name) )
		{
			cancel_part_loading(AvatarBodyPart.Body_Skeleton);
			return;
		}
		#endregion
			
		BodyPartObject partObject = get_part(AvatarBodyPart.Body_Skeleton);
		if (partObject == null) {
			partObject = new BodyPartObject();
			partObject.part = AvatarBodyPart.Body_Skeleton;
			m_BodyPartObjects.Add(partObject);
		}

		// While a skeleton request is outstanding, further name changes are ignored, so the first
		// requested model wins.
		if (partObject.isLoading)
			return;

		partObject.resName = newValue as String;
		#region 变更为不装备
		if ("" == partObject.resName)
			if (null != partObject.obj)
			{
				partObject.obj.transform.parent = null;

				SkeletonDetached();

				EntityResourceCache.CacheEntity(partObject.obj.name, partObject.obj);

				partObject.obj = null;
			}
		#endregion
		if ("" == partObject.resName)
			return;

		// A cached instance is applied at once. Otherwise the result arrives through
		// OnAvatarSkeletonResourceLoadedHandler.
		GameObject entityObj = EntityResourceCache.FetchEntity(model_name);
		if (entityObj) {
			_ChangeAvatarSkeleton(partObject, model_name, entityObj);
		}
		else {
			partObject.isLoading = true;
			ResourceDatabase.Me.RequestResource(ResType.prefab_entity, partObject.resName, OnAvatarSkeletonResourceLoadedHandler, EntityID);
		}
	}


	//________________________________________________________________________________
	//Body_Mesh
	static void OnAvatarMeshResourceLoadedHandler(ResourceState resState, object userData)
	{
		EntityAvatarComponent avatarComponent = EntityManager.Me.GetEntityComponent<EntityAvatarComponent>((UInt64)userData);
		if (avatarComponent)
		{
			avatarComponent.OnAvatarMeshResourceLoaded(resState, null);
		}
	}

	void OnAvatarMeshResourceLoaded(ResourceState resState, object userData)
	{
		if (null == resState)
		{
			return;
		}

		// The resource is marked ForEver before any other check, so it stays held even when the
		// result is then discarded.
		resState.holdType = ResHoldType.ForEver;

		if (null == resState.resObject)
			return;

		BodyPartObject partObject = get_part(AvatarBodyPart.Body_Mesh, resState.resName, true);
		if (null == partObject)
			return;

		partObject.isLoading = false;
		// The record holds the mesh even if no skeleton exists yet.
		partObject.obj = resState.resObject as GameObject;

		//可能会先于 avatar 赋值
		BodyPartObject avatarObject = get_part(AvatarBodyPart.Body_Skeleton);
		// If the skeleton is not there yet, RefreshSubPart attaches this mesh once a skeleton is
		// applied.
		if (null == avatarObject || null == avatarObject.obj)
			return;

		EntityUtil.AttachMesh(avatarObject.obj, resState.resObject);
	}

	/// <summary>
	/// Unlike the skeleton and the weapons, the mesh skips EntityResourceCache and always requests
	/// from ResourceDatabase.
	/// </summary>
	void OnModelMeshNameChanged(string PropertyID, object oldValue, object newValue)
	{
		string newMeshName = (string)newValue;
		#region 赋空处理
		if( string.IsNullOrEmpty(newMeshName) )
		{
			cancel_part_loading(AvatarBodyPart.Body_Mesh);
			return;
		}
		#endregion

		BodyPartObject partObject = get_part(AvatarBodyPart.Body_Mesh);
		if (partObject == null) {
			if (string.IsNullOrEmpty(newMeshName))
				return;

			partObject = new BodyPartObject();
			partObject.part = AvatarBodyPart.Body_Mesh;
			m_BodyPartObjects.Add(partObject);
		}

		// As with the skeleton, a change that arrives while loading is ignored.
		if (partObject.isLoading)
			return;

		// The previous mesh reference is dropped here and is not returned to the cache.
		partObject.obj = null;
		partObject.resName = newMeshName;
		#region 不装备
		if ("" == partObject.resName)
			return;
		#endregion

		partObject.isLoading = true;
		ResourceDatabase.Me.RequestResource(ResType.prefab_entity, partObject.resName, OnAvatarMeshResourceLoadedHandler, EntityID);
	}


	//________________________________________________________________________________
	#region 武器

	/// 根据武器状态获得虚拟节点
	Transform get_virtual_node(AvatarBodyPart part)
	{
		// WeaponState defaults to RestState. At rest both weapons use "sheath"; otherwise the main
		// weapon uses "right_hand1" and the vice weapon "left_hand1". Any other part gets null.
		var weapon_state = GetValueT<PlayerWeaponState>("WeaponState", PlayerWeaponState.RestState);
		if (AvatarBodyPart.MainWeapon == part) {
			if (PlayerWeaponState.RestState == weapon_state) {
				return this._GetVirtualNode("sheath");
			}
			else {
				return this._GetVirtualNode("right_hand1");
			}
		}
		else if (AvatarBodyPart.ViceWeapon == part) {
			if (PlayerWeaponState.RestState == weapon_state) {
				return this._GetVirtualNode("sheath");
			}
			else {
				return this._GetVirtualNode("left_hand1");
			}
		}

		return null;
	}

	//主武器
	static void OnWeaponResourceLoaded_main(ResourceState resState, object userData)
	{
		// There are two static handlers because the callback receives only the EntityID. Each one
		// passes its slot as the string "Main" or "Vice".
		EntityAvatarComponent avatarComponent = EntityManager.Me.GetEntityComponent<EntityAvatarComponent>((UInt64)userData);
		if (avatarComponent)
			avatarComponent.OnWeaponResourceLoaded(resState, "Main");
	}
	
	//副武器
	static void OnWeaponResourceLoaded_vice(ResourceState resState, object userData)
	{
		EntityAvatarComponent avatarComponent = EntityManager.Me.GetEntityComponent<EntityAvatarComponent>((UInt64)userData);
		if (avatarComponent)
			avatarComponent.OnWeaponResourceLoaded(resState, "Vice");
	}
	
	void OnWeaponResourceLoaded(ResourceState resState, object weapon_prefix)
	{
		if (null == resState)
			return;

		if (null == resState.resObject)
			return;

		BodyPartObject partObject = null;
		AvatarBodyPart part = AvatarBodyPart.None;
		// An unknown prefix leaves part as None, and the result is dropped.
		if ("Main" == (string)weapon_prefix) part = AvatarBodyPart.MainWeapon;
		else if ("Vice" == (string)weapon_prefix) part = AvatarBodyPart.ViceWeapon;
		if (AvatarBodyPart.None != part) {
			partObject = get_part(part, resState.resName, true);
		}
		if (null == partObject)
			return;

		_ChangeWeapon(partObject, resState.resName, resState.acquire<GameObject>());
	}

	/// 更换武器
	void _ChangeWeapon(BodyPartObject partObject, string resName, GameObject obj)
	{
		// Before the old weapon is replaced, nodes cached from inside it are forgotten. It is then
		// unparented and returned to EntityResourceCache under its name.
		if (null != partObject.obj)
		{
			//此处才解除绑定, 以完成武器拔出特效
			_RemoveBodyPartVirtualNode(partObject.obj.transform);

			partObject.obj.transform.parent = null;

			EntityResourceCache.CacheEntity(partObject.obj.name, partObject.obj);

			partObject.obj = null;
		}

		partObject.obj = obj;

		if (null == partObject.obj) 
		{
			return;
		}
		partObject.obj.name = partObject.resName;

		CoreUtility.setGameObject_layer(partObject.obj.transform, this.gameObject.layer);
		CoreUtility.setTransformsShadow(partObject.obj.transform, false, false);

		partObject.virtual_node = get_virtual_node(partObject.part);
		// Without a node, the weapon stays unparented and OnWeaponAttached is not raised.
		if(null == partObject.virtual_node){
			return;
		}
		partObject.obj.transform.parent = partObject.virtual_node.transform;

		CoreUtility.clearLocalTransform(partObject.obj.transform);

		//武器缩放
		float weapon_scale = GetValueT<float>("WeaponScale",1.0f);
		// WeaponScale defaults to 1.
		partObject.obj.transform.localScale = Vector3.one * weapon_scale;

		//删除不必要的动画组件
		Animation anim = partObject.obj.GetComponent<Animation>();
		// An Animation component with no clips is destroyed; one that has clips is kept.
		if (anim && anim.GetClipCount() == 0) 
		{
			UnityEngine.Object.Destroy(anim);
		}

		TriggerEvent((int)EntityEvent.OnWeaponAttached, partObject.part);
	}
	/// <summary>
	/// There is no isLoading guard, so a new name overwrites resName and a load still pending for
	/// the old name stops matching. For example: main weapon "A" is loading, then the name becomes
	/// "B", which is cached. "B" is applied now, and A's callback finds no record.
	/// </summary>
	void OnWeaponNameChanged(string PropertyID, object oldValue, object newValue)
	{
		BodyPartObject partObject = null;
		OnResouceLoaded callback = null;
		if ("MainWeaponName" == PropertyID)
		{
			callback = OnWeaponResourceLoaded_main;

			partObject = get_part(AvatarBodyPart.MainWeapon);
			if (partObject == null) {
				partObject = new BodyPartObject();
				partObject.part = AvatarBodyPart.MainWeapon;
				m_BodyPartObjects.Add(partObject);
			}
		}
		else if ("ViceWeaponName" == PropertyID)
		{
			callback = OnWeaponResourceLoaded_vice;

			partObject = get_part(AvatarBodyPart.ViceWeapon);
			if (partObject == null) {
				partObject = new BodyPartObject();
				partObject.part = AvatarBodyPart.ViceWeapon;
				m_BodyPartObjects.Add(partObject);
			}
		}
		else
			return;	//not weapon

		partObject.resName = newValue as String;
		// An empty name takes the weapon off. Nodes inside it are forgotten, it is unparented and
		// cached, and the stored node is cleared.
		if ("" == partObject.resName && null != partObject.obj)
		{
			_RemoveBodyPartVirtualNode(partObject.obj.transform);

			partObject.obj.transform.parent = null;

			EntityResourceCache.CacheEntity(partObject.obj.name, partObject.obj);

			partObject.obj = null;
			partObject.virtual_node = null;
		}

		// A null or empty name also cancels any pending load.
		if (string.IsNullOrEmpty(partObject.resName))
		{
			cancel_part_loading(partObject.part);
			return;
		}

		string weaponName = (String)newValue;
		if ( "" == weaponName )
			return;

		// The node is recorded before loading; _ChangeWeapon looks it up again when the object
		// arrives.
		partObject.virtual_node = get_virtual_node(partObject.part);

		GameObject entityObj = EntityResourceCache.FetchEntity(weaponName);
		if (entityObj) {
			_ChangeWeapon(partObject, weaponName, entityObj);
		}
		else {
			partObject.isLoading = true;
			ResourceDatabase.Me.RequestResource(ResType.prefab_entity, partObject.resName, callback, EntityID);
		}
	}
	#endregion

	//________________________________________________________________________________
	//virtual nodes
	protected Dictionary<string, Transform> m_VirtualNodes = new Dictionary<string, Transform>();

	/// <summary>
	/// Keys are collected first and removed afterwards, because removing from a Dictionary while
	/// enumerating it throws. Entries are removed when CoreUtility.IsParent(objTrans, node) holds.
	/// </summary>
	private void _RemoveBodyPartVirtualNode(Transform objTrans)
	{
		List<string> remove_nodes = new List<string>();
		foreach(var kvp in m_VirtualNodes)
		{
			if(CoreUtility.IsParent(objTrans, kvp.Value))
			{
				remove_nodes.Add(kvp.Key);
			}
		}
		remove_nodes.ForEach((node_name)=>{
			m_VirtualNodes.Remove(node_name);
		});
	}
	

	/// 角色缩放变化
	void OnScaleChanged(string PropertyID, object oldValue, object newValue)
	{
		// The unboxing cast needs a boxed float. ModelScale rescales the skeleton and WeaponScale
		// rescales both weapons, each only if its object exists.
		float fScale = (float)newValue;
		if ("ModelScale" == PropertyID)
		{
			BodyPartObject partObject = get_part(AvatarBodyPart.Body_Skeleton);
			if (null == partObject || null == partObject.obj)
				return;

			partObject.obj.transform.localScale = Vector3.one * fScale;
		}
		else if ("WeaponScale" == PropertyID)
		{
			BodyPartObject partObject = get_part(AvatarBodyPart.MainWeapon);
			if (null != partObject && null != partObject.obj) {
				partObject.obj.transform.localScale = Vector3.one * fScale;
			}

			partObject = get_part(AvatarBodyPart.ViceWeapon);
			if (null != partObject && null != partObject.obj) {
				partObject.obj.transform.localScale = Vector3.one * fScale;
			}
		}
	}
}
