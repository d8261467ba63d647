/*
 * Controls the 3D dragon-soul scene behind the UI: three list slots and one current slot, each
 * holding a soul model with a ground effect, drawn into a render texture by the scene camera.
 * Callers build the render texture, then fill slots with SetListDragonSoulModel or
 * SetCurrDragonSoulModel, which rebuild the slot's entity from scratch. Ground effects load
 * asynchronously and are attached when they arrive. Level-up and quality-up events play a change
 * effect on the current-slot entity only.
 */
using UnityEngine;
using System.Collections.Generic;

internal class UIXDragonSoulListDemo : MonoBehaviour
{
	static private string[] DragonGroundEffectName = new string[]
	{
		"wuse_jiaodi",
		"dian_longhun_jiaodi",
		"huo_longhun_jiaodi",
		"du_longhun_jiaodi",
	};

	static private string[] DragonInfoChangeEffect = new string[]
	{
		"longhun_shengji",
		"longhun_jinjie",
	};

	/// <summary>
	/// List index 0, 1 and 2 map to fixed UI entity ids; any other index yields 0.
	/// </summary>
	static private ulong getDsEntityId(int idx)
	{
		switch (idx)
		{
			case 0:
				return EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, (uint)SceneEntryUIMenber.UIMenber_6Dragon_Blue);
			case 1:
				return EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, (uint)SceneEntryUIMenber.UIMenber_6Dragon_Red);
			case 2:
				return EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, (uint)SceneEntryUIMenber.UIMenber_6Dragon_Green);
			default:
				return 0;
		}
	}

	private void Awake()
	{
		m_DragonDemoCamera = CoreUtility.findGameObjectComponent<Camera>(gameObject, "Camera");
		m_DragonListNodes = CoreUtility.findGameObjectX(gameObject, "DragonList.ListNodes");
		m_DragonCurrNode = CoreUtility.findGameObjectX(gameObject, "DragonList.CurrNode");

		UtilGlobalEvent._RegisterEvent((int)GlobalEvent.DragonSoulInfoChangeEffect, OnDragonSoulEffect);
	}

	/*
	 * 创建目标纹理
	 */
	public UISceneTargetTextureController BuildTargetTexture()
	{
		UISceneTargetTextureController produce = CoreUtility.AttachUniqueComponent<UISceneTargetTextureController>(gameObject);

		SceneTextureParameter param = new SceneTextureParameter(1136, 640);
		// Only the UIEntity layer is drawn. The mask is a single bit at that layer's index, so
		// layer 9 would give 512.
		param.m_CullingMask = (1 << LayerMask.NameToLayer(("UIEntity")));
		param.BackgroundImage = "bg_03.jpg";
		produce.m_Parameter = param;

		produce.AttachCamera("Camera");
		return produce;
	}

	public void ShowDragonSoulListModel(bool show)
	{
		if (null == m_DragonListNodes)
		{
			return;
		}
		m_DragonListNodes.SetActive(show);
	}

	public void ShowDragonSoulCurrModel(bool show)
	{
		if (null == m_DragonCurrNode)
		{
			return;
		}
		m_DragonCurrNode.SetActive(show);
	}

	/// <summary>
	/// Callback for a ground-effect load; the node to attach to comes back as userData. Nothing is
	/// attached if the load failed or this object is inactive.
	/// </summary>
	private void OnDragonGroundEffectLoaded(ResourceState resState, object userData)
	{
		if (resState == null || userData == null || null == resState.resObject)
		{
			return;
		}

		GameObject attackNode = userData as GameObject;
		if (null == attackNode)
		{
			return;
		}

		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		GameObject groundEffect = resState.acquire<GameObject>();
		if (null == groundEffect)
		{
			return;
		}

		groundEffect.transform.parent = attackNode.transform;
		CoreUtility.clearLocalTransform(groundEffect.transform);
		// Moved onto UIEntity so the texture camera, which culls to that layer, draws it.
		CoreUtility.setGameObject_layer(groundEffect.transform, LayerMask.NameToLayer("UIEntity"));
	}

	/// <summary>
	/// Rebuilds one slot. The old entity and every child of the node are destroyed first, so no
	/// earlier model remains. A null soul gets only the first ground effect. Otherwise the model
	/// name depends on the player's role; roles other than Warrior and Rabbi leave it empty, and
	/// the slot stays bare.
	/// </summary>
	private void SetDragonSoulModel(ulong entityId, GameObject attackNode, DragonSoulData soul)
	{
		EntityManager.Me.DestroyEntityNoCache(entityId);
		CoreUtility.DestroyAllChildrenImmediate(attackNode);

		if (soul == null)
		{
			EffectResourceDatabase.Me.RequestResource(DragonGroundEffectName[0], OnDragonGroundEffectLoaded, attackNode);
			return;
		}
		MainPlayerBaseComponent mpc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		Role role = mpc.GetValueT<Role>("Role", Role.Role_Num);
		string modelName = "";
		switch(role)
		{
			case Role.Role_Warrior:
				modelName = RCD.EntityDisplayInfo((int)soul.Entry.EntityDisplayId_Warrior).ModelName;
				break;
			case Role.Role_Rabbi:
				modelName = RCD.EntityDisplayInfo((int)soul.Entry.EntityDisplayId_Rabbi).ModelName;
				break;
		}

		if (string.IsNullOrEmpty(modelName))
		{
			return;
		}

		// The soul's Group indexes the four ground effects, so it must lie in 0 to 3. The two
		// change effects used by OnDragonSoulEffect are requested here as well.
		EffectResourceDatabase.Me.RequestResource(DragonGroundEffectName[(int)soul.Entry.Group], OnDragonGroundEffectLoaded, attackNode);
		EffectResourceDatabase.Me.RequestResourceList(DragonInfoChangeEffect, 1.0f);

		GameObject modelObj = new GameObject("DragonDemo_Model");
		modelObj.transform.parent = attackNode.transform;
		CoreUtility.clearLocalTransform(modelObj.transform);
		EntityCreator.CreateViewEntity(modelObj, entityId, true, "UIEntity");

		// ModelName is set between PreInitEntity and InitEntity, so it is in place when the entity
		// is initialized.
		EntityUtil.PreInitEntity(modelObj);
		EntityBaseComponent ebc = modelObj.GetComponent<EntityBaseComponent>();
		ebc.SetValueT<string>("ModelName", modelName);
		EntityUtil.InitEntity(modelObj);
	}

	public void SetListDragonSoulModel(int idx, DragonSoulData soul)
	{
		if(null == m_DragonListNodes)
		{
			return;
		}
		// List slots are found by the child name List_ followed by the index.
		GameObject attackNode = CoreUtility.findGameObject(m_DragonListNodes, "List_"+idx.ToString());
		if(null == attackNode)
		{
			return;
		}
		SetDragonSoulModel(getDsEntityId(idx), attackNode, soul);
	}

	public void SetCurrDragonSoulModel(DragonSoulData soul)
	{
		if (null == m_DragonCurrNode)
		{
			return;
		}

		ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, (uint)SceneEntryUIMenber.UIMenber_6Dragon_Curr);
		SetDragonSoulModel(entityId, m_DragonCurrNode, soul);
	}

	/// <summary>
	/// The argument must be a boxed DragonSoulInfoType. AddLevel plays the first change effect,
	/// AddQuality the second, and other values play nothing. The effect goes to the current-slot
	/// entity only if that entity has an effect component.
	/// </summary>
	private void OnDragonSoulEffect(object arg)
	{
		List<string> effectList = new List<string>();
		DragonSoulInfoType effectType = (DragonSoulInfoType)arg;
		switch (effectType)
		{
			case DragonSoulInfoType.GetDragonSoulInfoType_AddLevel:
				effectList.Add(DragonInfoChangeEffect[0]);
				break;
			case DragonSoulInfoType.GetDragonSoulInfoType_AddQuality:
				effectList.Add(DragonInfoChangeEffect[1]);
				break;
		}
		if (effectList.Count > 0)
		{
			ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, (uint)SceneEntryUIMenber.UIMenber_6Dragon_Curr);
			EntityEffectComponent effect_component = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(entityId);
			if (null != effect_component)
			{
				EffectOptionParameter option = new EffectOptionParameter();
				effect_component.TriggerEffect(effectList, option);
			}
		}
	}

	private Camera m_DragonDemoCamera;
	private GameObject m_DragonListNodes;
	private GameObject m_DragonCurrNode;
}
