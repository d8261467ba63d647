/*
 * Keeps floating name plates over scene entities. Each plate is a copy of a hidden sample object,
 * tagged with an NGUIX_UIUserData whose LongValue holds the entity id. Live plates sit under
 * NameRoot and released ones are parked under the inactive NameCacheRoot; AddName reuses a parked
 * plate before it creates a new one. Every per-id call finds its plate through GetHeadItem, which
 * scans only NameRoot, so parked plates are never matched. UpdateAfterCamera projects each live
 * plate from the entity's world position into UI space, and the color helpers choose name colors
 * from the map type and the countries compared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NamePanel : PanelBase {
	/// <summary>
	/// Set by the constructor, so it points at the most recently constructed panel.
	/// </summary>
	public static NamePanel Me = null;

	/// <summary>
	/// Found once by layer in OnPanelAttach and used to turn screen points back into UI world
	/// positions; every field below stays null until OnPanelAttach runs.
	/// </summary>
	Camera uiCamera = null;
	GameObject NameObjSample = null;
	Transform NameRoot = null;
	/// <summary>
	/// Deactivated in OnPanelAttach, so any plate parented here is hidden without being deactivated
	/// itself.
	/// </summary>
	Transform NameCacheRoot = null;
	

	public NamePanel ()
	{
		Me = this;
		// Shows the panel again each time the RunHandler_Enter global event fires.
		TSingletonX<UtilGlobalEvent>.Me.RegisterEvent ((int)GlobalEvent.RunHandler_Enter, this.OnRunHandlerEnter);

        this.ShowPanel();	
	}

    protected override void OnPanelAttach()
    {
        this.IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
		if (null == this.uiCamera)
		{
			this.uiCamera = NGUITools.FindCameraForLayer (this.gameObject.layer);
		}

		this.NameObjSample = CoreUtility.findGameObject(this.gameObject, "name_sample");
		// The sample stays hidden and is only cloned; a clone starts with the same inactive state
		// until AddName sets its active flag.
		this.NameObjSample.SetActive (false);

        this.NameRoot = CoreUtility.findTransform(this.gameObject.transform, "NameRoot");
        this.NameCacheRoot = CoreUtility.findTransform(this.gameObject.transform, "NameCacheRoot");
        this.NameCacheRoot.gameObject.SetActive(false);
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		// Parks every current plate and then asks each entity's head component to refresh its
		// name, so the plates are rebuilt from the live entities.
		this.RemoveAll ();

        EntityManager.Me.ForeachEntities(this.ForeachEntityHeadInDistance);
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
		this.RemoveAll ();
	}


	

	/// <summary>
	/// Checks run in a fixed order, and isSameCamp is true only on the last path. A Rest map gives
	/// white, the local player gives white, and a local player of Country_YuLiu5 sees everyone else
	/// in red. A different country gives dark red, and the same country gives white. With no main
	/// player component the local country falls back to Country_Neutral.
	/// </summary>
	public static Color PlayerNameColor(EntityBaseComponent entity, out bool isSameCamp)
	{
		isSameCamp = false;
		MapFieldType tMapFieldType = RunHandler.CurrentMapFieldType;
		if (MapFieldType.Rest == tMapFieldType)
		{
			return Color.white;
		}

		UInt64 mID = EntityManager.Me.GetPlayerId ();
		if (mID == entity.EntityID)
		{
			return Color.white;
		}

		MainPlayerBaseComponent mMe = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		Country SelfCountry = Country.Country_Neutral;
		if (null != mMe)
		{
			SelfCountry = mMe.GetValueT<Country>("Country", Country.Country_Neutral);
		}

		if (Country.Country_YuLiu5 == SelfCountry)
		{
			return Color.red;
		}

		Country CT = Country.Country_Neutral;
		CT = entity.GetValueT<Country>("Country", Country.Country_Neutral);
		if (SelfCountry != CT)
		{
			return new Color(0.8392157f, 0f, 0f);
		}

		isSameCamp = true;
		return Color.white;
	}

	/// <summary>
	/// A Rest map gives green with isSame true. Elsewhere the countries are compared with
	/// Country_Num as the fallback for a missing value: equal gives white and isSame true, anything
	/// else gives red. With no main player component the local side stays Country_Neutral.
	/// </summary>
	public static Color NpcNameColor(EntityBaseComponent entity, out bool isSame)
	{
		MapFieldType tMapFieldType = RunHandler.CurrentMapFieldType;
		if (MapFieldType.Rest == tMapFieldType)
		{
			isSame = true;
			return new Color (0f, 1f, 0f, 1f);
		}

		MainPlayerBaseComponent mMe = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent> ();
		Country SelfCountry = Country.Country_Neutral;
		if (null != mMe)
		{
			SelfCountry = mMe.GetValueT<Country>("Country", Country.Country_Num);
		}

		Country TargetCountry = Country.Country_Neutral;
		TargetCountry = entity.GetValueT<Country>("Country", Country.Country_Num);

		if (TargetCountry == SelfCountry)
		{
			isSame = true;
			return Color.white;
		}

		isSame = false;
		return new Color(1f, 0f, 0f, 1f);
	}

	void OnRunHandlerEnter(System.Object arg)
	{
		this.ShowPanel ();
	}

	bool ForeachEntityHeadInDistance(EntityComponent entity)
	{
		if (null != entity.GetComponent<EntityHeadComponent>())
		{
			entity.GetComponent<EntityHeadComponent>().ModifyHeadName();
		}

		// Returns true for every entity, whether or not it has a head component.
		return true;
	}

	/// <summary>
	/// Entity lookup uses the id stored in LongValue; if the entity is gone the plate is parked
	/// under the cache. Any exception inside is swallowed, so a failing plate is simply not moved
	/// that frame.
	/// </summary>
	void UpdateHeadItemPosition(NGUIX_UIUserData headItem)
	{
        try
        {
            if (null == headItem || !headItem.enabled)
            {
                return;
            }

            EntityBaseComponent tEntityBaseComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>((UInt64)headItem.LongValue);
            if (null == tEntityBaseComponent)
            {
                headItem.transform.SetParent(this.NameCacheRoot);
                return;
            }

            Vector3 pos = tEntityBaseComponent.transform.position;

            uint nLogicID = tEntityBaseComponent.GetValueT<uint>("LogicID", (uint)0);
            NpcProperty t = RCD.NpcProperty((int)nLogicID);
            if (null != t)
            {
                // A NameHeight of -1 means no lift, 0 or no table row means the default 2.2, and
                // any other value is used as is. For example, an entity at y 10 with NameHeight
                // 1.5 puts the plate anchor at 11.5.
                if (-1f == t.NameHeight)
                {
                    pos.y += 0f;
                }
                else if (0f != t.NameHeight)
                {
                    pos.y += t.NameHeight;
                }
                else
                {
                    pos.y += 2.2f;
                }
            }
            else
            {
                pos.y += 2.2f;
            }

            // The main camera's world point becomes a screen point, and the UI camera maps that
            // back into UI world space.
            Vector3 tWorldToScreenPoint = Camera.main.WorldToScreenPoint(pos);
            pos = this.uiCamera.GetComponent<Camera>().ScreenToWorldPoint(tWorldToScreenPoint);

            Transform ht = headItem.transform;
                
            ht.position = pos;
            Vector3 lp = ht.localPosition;
            // Local x and y are floored to whole units and z is zeroed, so the plate lands on
            // exact UI pixels.
            lp.x = (float)Mathf.FloorToInt(lp.x);
            lp.y = (float)Mathf.FloorToInt(lp.y);
            lp.z = 0f;
            ht.localPosition = lp;
            ht.localScale = Vector3.one;
        }
        catch { }
	}

	public void UpdateAfterCamera()
	{
		if (null == Camera.main)
		{
			return;
		}
		
		if (null == this.gameObject)
		{
			return;
		}

		if (null == this.NameRoot)
		{
			return;
		}

        // Children are copied out first because SetParent and Destroy change NameRoot's child list
        // during enumeration.
        List<Transform> tLL = new List<Transform>();
        foreach (Transform tChild in this.NameRoot)
        {
            tLL.Add(tChild);
        }


        foreach (Transform tChild in tLL)
        {
            NGUIX_UIUserData tUIUserData = tChild.GetComponent<NGUIX_UIUserData>();
            if (null == tUIUserData)
            {
                // A child without NGUIX_UIUserData cannot be matched to an entity, so it is
                // detached, hidden and destroyed.
                tChild.SetParent(null);
                tChild.gameObject.SetActive(false);
                GameObject.Destroy(tChild.gameObject);
                continue;
            }

            this.UpdateHeadItemPosition(tUIUserData);
        }
	}

	/// <summary>
	/// Linear scan of the live plates that returns the first one whose LongValue equals the id cast
	/// to long.
	/// </summary>
	public NGUIX_UIUserData GetHeadItem(UInt64 id)
	{
		if (null == this.gameObject)
		{
			return null;
		}

		foreach (Transform tChild in this.NameRoot)
		{
			NGUIX_UIUserData tUIUserData = tChild.GetComponent<NGUIX_UIUserData>();
            if (null != tUIUserData && tUIUserData.LongValue == (long)id)
			{
				return tUIUserData;
			}
		}

		return null;
	}

	/// <summary>
	/// Does nothing until the sample exists and the entity is known. The plate found for the id is
	/// reused; otherwise the first parked plate is taken, and a new clone is made only if none is
	/// usable.
	/// </summary>
	public void AddName(UInt64 id, string name)
	{
		if (null == this.NameObjSample)
		{
			return;
		}



		EntityBaseComponent mEntity = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (id);
		if (null == mEntity)
		{
			return;
		}

		MapFieldType tMapFieldType = RunHandler.CurrentMapFieldType;

        // True on every map type except Rest; it later decides whether the HP bar is shown.
        bool isRestMap = (MapFieldType.Rest != tMapFieldType);

		NGUIX_UIUserData tHead = this.GetHeadItem(id);
		if (null == tHead)
		{
			Transform ChildHead = null;
			if (this.NameCacheRoot.childCount > 0)
			{
				ChildHead = this.NameCacheRoot.GetChild(0);
				tHead = ChildHead.GetComponent<NGUIX_UIUserData>();
				// A parked child without the tag component is destroyed, and a fresh clone is made
				// in its place.
				if (null == tHead)
				{
					ChildHead.SetParent(null);
					ChildHead.gameObject.SetActive(false);
					GameObject.Destroy(ChildHead.gameObject);
				}
			}

			if (null == tHead)
			{
				tHead = GameObject.Instantiate<GameObject>(this.NameObjSample).AddComponent<NGUIX_UIUserData>();
			}

			tHead.LongValue = (Int64)id;
			tHead.gameObject.name = id.ToString();
		}

		bool isSame = false;
		Color mNameColor = Color.white;
		SceneEntryType tType = EntityUtil.GetEntityType(id);
		// NPC and story NPC plates use NpcNameColor, and Plot NPCs are then forced to green.
		// Players use PlayerNameColor, and other entity types stay white with isSame false.
		if (SceneEntryType.SceneEntry_NPC == tType
		    || SceneEntryType.SceneEntry_StoryNpc == tType)
		{
            mNameColor = NamePanel.NpcNameColor(mEntity, out isSame);

            NpcType tNpcType = mEntity.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX);
            if (NpcType.NpcType_Plot == tNpcType)
            {
                mNameColor = new Color(0f, 1f, 0f, 1f);
            }
		}
		else if (SceneEntryType.SceneEntry_Player == tType)
		{
			mNameColor = NamePanel.PlayerNameColor(mEntity, out isSame);
		}

		uint RoleTitle = mEntity.GetValueT<uint>("RoleTitleId", (uint)0);
		Title tTitle = RCD.SelectDic<uint, Title>(RoleTitle);
		this.SetTitleImage(tHead, tTitle);

		UILabel tNameLable = CoreUtility.findGameObjectComponent<UILabel>(tHead.gameObject, "Name_text");
		tNameLable.text = name;


		tNameLable.color = mNameColor;
		UISlider tHPPro = CoreUtility.findGameObjectComponent<UISlider>(tHead.gameObject, "HP_progress");
		// Every added or re-added plate starts with a full HP bar.
		tHPPro.value = 1f;

		uint nLogicID = mEntity.GetValueT<uint>("LogicID", (uint)0);
        bool showName = true;

        // HasNamePanel is applied only when the map is not Rest. 0 or 6 parks the plate and
        // returns before it is shown or refreshed; 1 shows name and bar, 2 the name only, 3 the
        // bar only. Any other value keeps the name and the bar.
        NpcProperty t = RCD.NpcProperty((int)nLogicID);
        if (null != t)
        {
            if (isRestMap)
            {
                if(0 == t.HasNamePanel || 6 == t.HasNamePanel)
                {
                    tHead.LongValue = 0;
                    tHead.transform.SetParent(this.NameCacheRoot);
                    return;
                }
                else if (1 == t.HasNamePanel)
                {
                    showName = true;
                    isRestMap = true;
                }
                else if (2 == t.HasNamePanel)
                {
                    showName = true;
                    isRestMap = false;
                }
                else if (3 == t.HasNamePanel)
                {
                    showName = false;
                    isRestMap = true;
                }
            }
        }

        // Opera actors never show an HP bar, whatever the table says.
        if (SceneEntryType.SceneOperaActorEntity == tType)
        {
            isRestMap = false;
        }



        tNameLable.gameObject.SetActive(showName);
		tHPPro.gameObject.SetActive(isRestMap);
		if (isRestMap)
		{
			// bar_hp_03 marks the same camp and bar_hp_02 everyone else.
			CoreUtility.findGameObjectComponent<UISprite>(tHPPro.gameObject, "Foreground").spriteName = (isSame ? "bar_hp_03" : "bar_hp_02");
		}

		// The plate is visible only once the entity has an avatar.
		tHead.gameObject.SetActive (null != mEntity.GetAvatar());
        tHead.transform.SetParent(this.NameRoot);
		tHead.GetComponent<UITable>().Reposition();
		// The table is laid out and the plate placed at once, so it does not wait for the next
		// UpdateAfterCamera.
		this.UpdateHeadItemPosition(tHead);

		this.RefreshPanel();
	}

	public void RemoveName(UInt64 id)
	{
		NGUIX_UIUserData tH = this.GetHeadItem(id);
		if (null != tH)
		{
            // The id is cleared so a parked plate carries no stale entity id.
            tH.LongValue = 0;
            tH.transform.SetParent(this.NameCacheRoot);
		}
	}
	
	/// <summary>
	/// Only player and SceneEntry_NPC plates are recolored; other types, missing plates or missing
	/// entities return unchanged. For players the name color comes straight from PlayerNameColor
	/// with no plot override.
	/// </summary>
	public void ResetEntityNameColor(UInt64 id, string name)
	{
		NGUIX_UIUserData tHead = this.GetHeadItem(id);
		if (null == tHead)
		{
			return;
		}


		Color mNameColor = Color.white;
		SceneEntryType tType = EntityUtil.GetEntityType(id);
		if (SceneEntryType.SceneEntry_Player == tType)
		{
			bool isSame = false;
            EntityBaseComponent mEntity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(id);
            if (null == mEntity)
            {
                return;
            }

			UILabel tNameLable = CoreUtility.findGameObjectComponent<UILabel>(tHead.gameObject, "Name_text");
			UISlider tHPPro = CoreUtility.findGameObjectComponent<UISlider>(tHead.gameObject, "HP_progress");
			tNameLable.color = NamePanel.PlayerNameColor(mEntity, out isSame);
			CoreUtility.findGameObjectComponent<UISprite>(tHPPro.gameObject, "Foreground").spriteName = (isSame ? "bar_hp_03" : "bar_hp_02");
		}
		else if (SceneEntryType.SceneEntry_NPC == tType)
		{
            EntityBaseComponent mEntity = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(id);
            if (null == mEntity)
            {
                return;
            }
            bool isSame = false;
            mNameColor = NamePanel.NpcNameColor(mEntity, out isSame);

            NpcType tNpcType = mEntity.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX);
            if (NpcType.NpcType_Plot == tNpcType)
            {
                mNameColor = new Color(0f, 1f, 0f, 1f);
            }

			UILabel tNameLable = CoreUtility.findGameObjectComponent<UILabel>(tHead.gameObject, "Name_text");
			tNameLable.color = mNameColor;
			UISlider tHPPro = CoreUtility.findGameObjectComponent<UISlider>(tHead.gameObject, "HP_progress");
			CoreUtility.findGameObjectComponent<UISprite>(tHPPro.gameObject, "Foreground").spriteName = (isSame ? "bar_hp_03" : "bar_hp_02");
		}
	}

	/// <summary>
	/// A UISpriteAnimation is always attached to the title sprite. A null title hides the sprite
	/// and stops the animation. The atlas is used if PanelManager already has it and is requested
	/// otherwise. A nonzero Framerate animates frames named with TitleImage as prefix; zero shows
	/// TitleImage as a static, pixel-perfect sprite.
	/// </summary>
	void SetTitleImage(NGUIX_UIUserData headItem, Title title)
	{
		UISprite headTitle = CoreUtility.findGameObjectComponent<UISprite>(headItem.gameObject, "Title_image");

        if (headTitle)
        {
            UISpriteAnimation tAni = CoreUtility.AttachUniqueComponent<UISpriteAnimation>(headTitle.gameObject);

			if (null != title)
			{
				headTitle.enabled = true;
				UIAtlas mAtlas = PanelManager.GetAtlas(title.TitleAtlas);

				if (null != mAtlas)
				{
					headTitle.atlas = mAtlas;
				}
				else
				{
					headTitle.requestAtlas(title.TitleAtlas);
				}

				if (0 != title.Framerate)
				{
                    tAni.enabled = true;

                    tAni.namePrefix = title.TitleImage;
                    tAni.framesPerSecond = (int)title.Framerate;
                    tAni.RebuildSpriteList();
                    tAni.ResetToBeginning();
				}
				else
				{
                    tAni.enabled = false;

					headTitle.spriteName = title.TitleImage;
					headTitle.MakePixelPerfect();
				}
			}
			else
			{
                tAni.enabled = false;

				headTitle.enabled = false;
			}
		}
	}

	public void ChangeTitleImage(UInt64 id, UInt32 title_id)
	{
		NGUIX_UIUserData tHead = this.GetHeadItem(id);
		
		if (null == tHead)
		{
			return;
		}
		
		Title tTitle = RCD.SelectDic<UInt32, Title>(title_id);

		this.SetTitleImage (tHead, tTitle);
		// The table is laid out again because a new title can change the plate's layout.
		UIControlUtil.RepositionTable (tHead.gameObject);
	}

	public void SetHPPercent(UInt64 id, float percent)
	{
		NGUIX_UIUserData tHead = this.GetHeadItem(id);
		if (null == tHead)
		{
			return;
		}
		
		UISlider tHP = CoreUtility.findGameObjectComponent<UISlider>(tHead.gameObject, "HP_progress");
		if (tHP)
		{
			tHP.value = percent;
		}
	}

	/// <summary>
	/// Hiding or showing part of the plate changes the layout, so the table is repositioned
	/// afterwards.
	/// </summary>
	public void EnableNameItem(UInt64 id, bool enable)
	{
		NGUIX_UIUserData tHead = this.GetHeadItem (id);
		if (null == tHead)
		{
			return;
		}
		
		tHead.gameObject.SetActive (enable);
		tHead.gameObject.GetComponent<UITable>().Reposition();
	}

	/// <summary>
	/// Moves every live plate to the cache without clearing its LongValue and destroys untagged
	/// children. It returns early when called before OnPanelAttach has found NameRoot.
	/// </summary>
	public void RemoveAll()
	{
		if (null == this.NameRoot)
		{
			return;
		}

        List<Transform> tLL = new List<Transform>();
        foreach (Transform tChild in this.NameRoot)
        {
            tLL.Add(tChild);
        }

        foreach (Transform tChild in tLL)
        {
            NGUIX_UIUserData tUIUserData = tChild.GetComponent<NGUIX_UIUserData>();
            if (null == tUIUserData)
            {
                tChild.SetParent(null);
                tChild.gameObject.SetActive(false);
                GameObject.Destroy(tChild.gameObject);
                continue;
            }

            tChild.SetParent(this.NameCacheRoot);
        }
	}
}
