using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One package slot widget that draws a ClientItemData into its sprites and labels. Widget
/// references come from the inspector or from a UIItemGridAgent on the same GameObject. The grid
/// stores only the item id and looks the item up again whenever it needs it.
/// </summary>
internal class UIItemGrid : MonoBehaviour
{
	/// <summary>
	/// Receives the slot's current item, which is null when the slot is empty.
	/// </summary>
	public delegate void OnClickCallBack(ClientItemData item);

	public UISprite Icon;
	public UILabel Count;
	public UISprite CombatIconUp;
	public UISprite CombatIconDown;
	public UILabel Intensify;
	public UISprite ItemIconMask;
	public UISprite QualityFrame;
	public UISprite NewFlag;
	public UISprite EquipedFlag;
    public UISprite LevelTips;
	public UILabel RoleLimit;
	public UISprite QualityFrameLow;
	public UILabel StarNum;//龙之魂碎片星级
	[HideInInspector]
	public bool IsItemLocked = false;
	[HideInInspector]
	public bool IsItemSelected = false;
	[HideInInspector]
	public int	GridIndex = -1;
    /// <summary>
    /// Zero marks an empty slot. Clean resets it to zero, and GridItemData resolves it against
    /// ItemManager on every read.
    /// </summary>
    protected uint ItemId = 0;
	private OnClickCallBack onClickCallBack;
	/// <summary>
	/// Fallback click target, used only when no click callback has been assigned.
	/// </summary>
	UIItemPackageInterface1 m_Container = null;
	private bool IsOpen = true;
	/// <summary>
	/// Set to true by SetLimit(true, ...) and never reset by this class. While it is true, Clean
	/// leaves LevelTips and RoleLimit as they are, so limit markers survive later SetGridItem
	/// calls.
	/// </summary>
	private bool needShowLimit = false;
    

	/// <summary>
	/// Looks the id up among live items first and falls back to temp items, so one grid can show
	/// either kind. With ItemId 0 the result depends entirely on what the manager returns for that
	/// id.
	/// </summary>
	public ClientItemData GridItemData
	{
		get
		{
			if (TSingleton<ItemManager>.Me.GetItem(ItemId) != null)
			{
                return TSingleton<ItemManager>.Me.GetItem(ItemId);
			}
			return TSingleton<ItemManager>.Me.GetTempItem(ItemId);
		}
	}

	/// <summary>
	/// Write-only; once set, OnClick invokes it instead of notifying the container.
	/// </summary>
	public OnClickCallBack ClickCallBack
	{
		set
        {
			onClickCallBack = value;
        }
	}

	public uint		GridItemId
	{
		get
		{
			return ItemId;
		}
	}

	public bool		IsGridOpen
	{
		get
		{
			return IsOpen;
		}
	}

	/// <summary>
	/// Has the OnClickCallBack signature, so it can be assigned to ClickCallBack. It opens a
	/// shop-sourced tooltip in the middle layout and does nothing while no ToolTipPanel exists.
	/// </summary>
	public static void	ItemGridClickCallback_ShowTempTips(ClientItemData item)
    {
        if(null != ToolTipPanel.Me){
            ToolTipPanel.Me.ShowItemTipsPanel(item, NeedTipsSourceType.NeedTipsSourceType_Shop, ItemToolTipsLayout.Middle);
        }
	}

	public virtual void Awake()
	{
		// DontSave keeps this component out of saved scenes.
		hideFlags = HideFlags.DontSave;
        // With no agent component this returns at once, so inspector-assigned references stay in
        // place.
        CopyFromItemGridAgent(GetComponent<UIItemGridAgent>());
	}

	/// <summary>
	/// Lets callers re-pull references later; SetGridItem uses it when Icon is still null, for
	/// example if it runs before Awake.
	/// </summary>
	public void			CopyFromAgent()
	{
		CopyFromItemGridAgent(GetComponent<UIItemGridAgent>());
	}

	/// <summary>
	/// Overwrites every listed reference with the agent's value, including nulls. StarNum is not
	/// copied, and QualityFrameLow is built here instead of copied.
	/// </summary>
	protected virtual void		CopyFromItemGridAgent(UIItemGridAgent agent)
	{
		if(null == agent)
        {
			return;
        }
		Icon = agent.Icon;
		Count = agent.Count;
		CombatIconUp = agent.CombatIconUp;
		CombatIconDown = agent.CombatIconDown;
		Intensify = agent.Intensify;
		ItemIconMask = agent.ItemIconMask;
		QualityFrame = agent.QualityFrame;
		NewFlag = agent.NewFlag;
		// A fresh grid starts with the new-item flag hidden; SetItemNewFlag turns it on later.
		if(NewFlag)
		{
			NewFlag.enabled = false;
		}
		EquipedFlag = agent.EquipedFlag;
        LevelTips = agent.LevelTips;
		RoleLimit = agent.RoleLimit;
		if(null != QualityFrame)
        {
			QualityFrame.width = 88;
            QualityFrame.height = 88;
        }
		// Builds the low-quality frame as a child that shares QualityFrame's atlas and depth, so
		// both frames draw on the same layer. Later calls find it non-null and skip this.
		if(null == QualityFrameLow && null != QualityFrame)
		{
			GameObject LowGameObject = new GameObject("QualityFrameLow");
			LowGameObject.transform.parent = transform;
			LowGameObject.transform.clearLocalTransform();
			QualityFrameLow = LowGameObject.AddComponent<UISprite>();
			QualityFrameLow.atlas = QualityFrame.atlas;
            QualityFrameLow.width = 88;
            QualityFrameLow.height = 88;
			QualityFrameLow.depth = QualityFrame.depth;
		}
	}

	public void SetPackageContainer(UIItemPackageInterface1 Container)
	{
		m_Container = Container;
	}

	/// <summary>
	/// The mask stays on while either flag is true, so unlocking a selected slot keeps it masked.
	/// </summary>
	public void	SetItemLocked(bool locked)
	{
		IsItemLocked = locked;
		if(ItemIconMask)
		{
			ItemIconMask.enabled = (IsItemLocked || IsItemSelected);
		}
	}

	public void	SetItemSelected(bool sel)
	{
		IsItemSelected = sel;
		if(ItemIconMask)
		{
			ItemIconMask.enabled = (IsItemLocked || IsItemSelected);
		}
	}

	/// <summary>
	/// Callback first, container second; the callback gets GridItemData, which can be null for an
	/// empty slot.
	/// </summary>
	public virtual void	OnClick()
	{
		if(onClickCallBack != null)
		{
			onClickCallBack(GridItemData);
		}
		else if(null != m_Container)
		{
			m_Container.CallItemGridClicked(this);
		}
	}

	public virtual void	HideGrid()
	{
        Clean();
	}

    /// <summary>
    /// Returns the slot to its empty look and state. IsOpen is left untouched, so a locked slot
    /// must be redrawn through SetGridOpen.
    /// </summary>
    public virtual void Clean()
    {
		// Hiding the dragon stone sprite also hides its background, which is parented under it.
		if(m_DragonStone1)
		{
			m_DragonStone1.gameObject.SetActive(false);
		}
        if (Icon)
        {
            Icon.enabled = false;
        }
        if (Count)
        {
            Count.enabled = false;
        }
        if (CombatIconDown)
        {
            CombatIconDown.enabled = false;
        }
        if (CombatIconUp)
        {
            CombatIconUp.enabled = false;
        }
        if (Intensify)
        {
            Intensify.gameObject.SetActive(false);
        }
        if (ItemIconMask)
        {
            ItemIconMask.enabled = false;
        }
        if (QualityFrame)
        {
            QualityFrame.enabled = false;
        }
        if (NewFlag)
        {
            NewFlag.enabled = false;
        }
        if (EquipedFlag)
        {
            EquipedFlag.enabled = false;
        }
		
		// Limit markers are kept while SetLimit(true, ...) is in effect, so they carry over when a
		// new item is set.
		if(!needShowLimit)
		{
            if (LevelTips)
            {
                LevelTips.gameObject.SetActive(false);
			}
			if(RoleLimit)
			{
				RoleLimit.gameObject.SetActive(false);
			}
		}
		
		if(QualityFrameLow)
		{
			QualityFrameLow.enabled = false;
		}
		
		if(StarNum)
		{
			StarNum.gameObject.SetActive(false);
		}

        IsItemLocked = false;
        IsItemSelected = false;
        ItemId = 0;
    }

	/// <summary>
	/// Clean always runs first, so every setter below starts from a blank slot. Null data leaves
	/// the grid empty with ItemId 0.
	/// </summary>
	public virtual void	SetGridItem(ClientItemData data)
	{        
		if(null == Icon)
		{
			CopyFromAgent();
		}
        Clean();

        if (data == null)
        {
            return;
        }

        // The id is stored before the dragon-stone branch, so GridItemData works for that path
        // too.
        ItemId = data.ItemThisID;
		
		// Dragon soul stones draw only their own sprite pair; every other widget stays cleared.
		if(ItemSubType.ItemSubType_DragonSoulStone1 == data.GetItemSubType())
		{
			SetDragonSoulStone1(data);
			return;
		}

		// Each setter runs in order. An exception stops the remaining setters for this item but is
		// logged instead of reaching the caller.
		try
		{
            SetIcon(data);
			SetCount(data.GetItemNum());
			SetCombatIcon(data);
			SetIntensifyValue(data);
            SetQuality(data);
            // Clean has just reset IsItemLocked to false, so this call and the next leave the mask
            // hidden.
            SetItemLocked(IsItemLocked);
            SetItemSelected(false);
			SetItemNewFlag(data);
			SetItemEquiped(data);
			SetItemStarNum(data);
            
		}
		catch(System.Exception ex)
		{
			Debug.LogError(ex.Message + "\n" + ex.StackTrace);
		}		
	}
	
	/// <summary>
	/// Created lazily by SetDragonSoulStone1 and reused afterwards. The background sprite is its
	/// child.
	/// </summary>
	private UISprite			m_DragonStone1;
	private UISprite			m_DragonStone1Bg;
	// ==================================================================================
	// 龙之魂显示
	public void					SetDragonSoulStone1(ClientItemData data)
	{
		// When there is no table row for this base id and level, the slot stays blank even though
		// ItemId is already set.
		DragonSoulStone stone = RCD.DragonSoulStone((int)data.ItemBaseID, data.ClientData.Level);
		if(null == stone)
		{
			return;
		}
		if(null == m_DragonStone1)
		{
			// Built once, one depth above Icon, with the background at Icon's depth underneath;
			// this needs Icon to be non-null.
			m_DragonStone1 = NGUITools.AddSprite(gameObject, null, "");
			m_DragonStone1.depth = Icon.depth + 1;
			m_DragonStone1.width = 88;
			m_DragonStone1.height = 88;
			
			m_DragonStone1Bg = NGUITools.AddSprite(m_DragonStone1.gameObject, null, "");
			m_DragonStone1Bg.depth = Icon.depth;
			m_DragonStone1Bg.width = 88;
			m_DragonStone1Bg.height = 88;
		}
		m_DragonStone1.gameObject.SetActive(true);
		m_DragonStone1.requestAtlas("DragonStone_0_Atlas");
		m_DragonStone1.spriteName = stone.Icon;
		
		m_DragonStone1Bg.requestAtlas("DragonStone_0_Atlas");
		// The quality number is appended to the name, so a stone of quality 3 uses
		// "skill_base_03".
		m_DragonStone1Bg.spriteName = "skill_base_0" + stone.quality.ToString();
	}

    /// <summary>
    /// A wrong profession takes precedence over level. For an item of level 20, the player's
    /// profession and a player level of 15, only LevelTips shows; at player level 20 or more, both
    /// markers hide.
    /// </summary>
    public void SetLimit(bool val, Role role, uint level)
    {
        ClientItemData ItemData = GridItemData;
		
        // Items with no profession, or an empty slot, hide both markers and leave needShowLimit
        // unchanged.
        if (null == ItemData || 0 == ItemData.ClientData.Profession)
        {
			if (LevelTips)
            {
                LevelTips.gameObject.SetActive(false);
            }
            if (RoleLimit)
            {
                RoleLimit.gameObject.SetActive(false);
            }
            return;
        }

		if (val)
		{
			// 设置限制信息显示
			needShowLimit = true;
			if ((byte)role != ItemData.ClientData.Profession)
            {
                if (RoleLimit)
                {
                    RoleLimit.gameObject.SetActive(true);
					// The localisation key is "ToolTipsProfession" followed by the profession
					// number.
					string heroCareer = Localization.Get("ToolTipsProfession" + ItemData.ClientData.Profession);
                    string ProfessionLimit = Localization.Get("Package_RoleOnly");
                    RoleLimit.text = heroCareer + ProfessionLimit;
                }
                if (LevelTips)
                {
                    LevelTips.gameObject.SetActive(false);
                }
            }
			else if (ItemData.ClientData.Level > level)
			{
				if (RoleLimit)
                {
                    RoleLimit.gameObject.SetActive(false);
                }
				if (LevelTips)
                {
                    LevelTips.gameObject.SetActive(true);
                }
			}
			else
            {
                if (RoleLimit)
                {
                    RoleLimit.gameObject.SetActive(false);
                }
                if (LevelTips)
                {
                    LevelTips.gameObject.SetActive(false);
                }
			}
		}
		else
		{
			// Turning limits off hides the markers but leaves needShowLimit as it was.
			if (LevelTips)
            {
                LevelTips.gameObject.SetActive(false);
            }
            if (RoleLimit)
            {
                RoleLimit.gameObject.SetActive(false);
            }
		}
    }

    protected void SetIcon(ClientItemData item)
    {
        // This local shadows the Icon field; this.Icon is the sprite widget, while Icon here is
        // the item's icon data.
        IconSource Icon = item.IconData;
        if (null == this.Icon)
        {
            return;
        }

        if(Icon != null)
        {
            this.Icon.enabled = true;
            // A loaded atlas is assigned directly; otherwise the atlas is requested by its
            // imageset name.
            UIAtlas atlas = PanelManager.GetAtlas(Icon.Imageset);
            if (null != atlas){
                this.Icon.atlas = atlas;
            }
            else
            {
                this.Icon.requestAtlas(Icon.Imageset);
            }
            this.Icon.spriteName = Icon.Image;
        }
        else
        {
            // Items with no icon data show no icon sprite.
            this.Icon.enabled = false;
        }
    }

    
    /// <summary>
    /// Both arrows must exist before anything happens. The item's Power is compared with the first
    /// equipped item that can_equip accepts for the item's slot. With item power 120 against
    /// equipped 100 the up arrow shows; with no matching equipped item both arrows stay hidden.
    /// </summary>
    protected void SetCombatIcon(ClientItemData item)
    {
        if (null != CombatIconDown && null != CombatIconUp)
        {
            CombatIconDown.enabled = false;
            CombatIconUp.enabled = false;
            
            if(ItemUtil.IsEquipOrWeapon(item)){
                Dictionary<uint, ClientItemData> equipList = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
                foreach (ClientItemData equip in equipList.Values)
                {
					if(item_define.can_equip(item.ClientData.EquipPosition, equip.GetCellPosition()))
		            {
			            if (item.ServerData.Power > equip.ServerData.Power)
			            {
                            CombatIconUp.enabled = true;
                            CombatIconDown.enabled = false;
			            }
                        
			            else if (item.ServerData.Power < equip.ServerData.Power)
			            {
                            CombatIconUp.enabled = false;
                            CombatIconDown.enabled = true;
			            }
                        else
                        {
                            CombatIconUp.enabled = false;
                            CombatIconDown.enabled = false;
                        }
						// Only the first matching equipped item is compared.
						break;
		            }
                }
            }
        }
    }

    /// <summary>
    /// Dragon skill books show their table level, and equipment shows StrengLevel. A value of 0,
    /// including for other item types, hides the label and leaves the frame sprite as it was.
    /// </summary>
    protected void SetIntensifyValue(ClientItemData item)
    {
        if (null != Intensify)
        {
            ushort IntensifyValue = 0;
			// 龙技能书显示等级
			if(ItemSubType.ItemSubType_DragonSkillBook1 == item.GetItemSubType())
			{
				DragonSkillBook skillBook = RCD.DragonSkillBook(item.ItemBaseID);
				if(null != skillBook)
				{
					IntensifyValue = (ushort)skillBook.level;
				}
			}
			else if (ItemUtil.IsEquipOrWeapon(item))
            {
                IntensifyValue = item.ServerData.StrengLevel;
            }
            if (IntensifyValue != 0)
            {
                Intensify.gameObject.SetActive(true);
                // Quality value 1 gets text colour [4C4C4C]; every other quality gets [FFFFFF].
                Color clr = (1 != item.ClientData.Quality) ? NGUIText.ParseColor("[FFFFFF]", 1) : NGUIText.ParseColor("[4C4C4C]", 1);
                Intensify.text = IntensifyValue.ToString();
                Intensify.color = clr;
            }
            else
            {
                Intensify.gameObject.SetActive(false);
            }

            if (IntensifyValue != 0)
            {
                // The frame is looked up as a child named "StrenghFrame" under the label; if it is
                // missing, only the text changes.
                UISprite Frame = Intensify.gameObject.findGameObjectComponent<UISprite>("StrenghFrame");
                if (null != Frame)
                {
                    Frame.spriteName = GetStrenghFrameName(item.ClientData.Quality);
                }
            }
        }
    }

    /// <summary>
    /// Shown only for stacks above one, so counts of 0 and 1 both hide the label.
    /// </summary>
    public void SetCount(uint itemNum)
    {
        if (null != Count)
        {
            if (itemNum > 1)
            {
                Count.enabled = true;
                Count.text = itemNum.ToString();
            }
            else
            {
                Count.enabled = false;
            }
        }
    }

    /// <summary>
    /// Qualities above blue use the animated QualityFrame, and the rest use the static
    /// QualityFrameLow. The two frames are never shown together.
    /// </summary>
    protected void SetQuality(ClientItemData item)
    {
        if (item.ClientData.Quality > (byte)EM_Item_QUALITY.Quality_blue)
        {
            if (QualityFrame)
            {
                UISpriteAnimation Anim = QualityFrame.GetComponent<UISpriteAnimation>();
                string FrameName = ItemUtil.GetQualityFrameNamePrefix(item.ClientData.Quality);
                // An empty prefix from ItemUtil hides the animated frame.
                QualityFrame.enabled = !string.IsNullOrEmpty(FrameName);
                // The first frame and the prefix are reset only when the prefix changes, so
                // redrawing an item of the same quality does not restart the animation.
                if (Anim.namePrefix != FrameName)
                {
                    QualityFrame.spriteName = FrameName + "1";
                    Anim.namePrefix = FrameName;
                    Anim.framesPerSecond = 8;
                }
            }
            if (QualityFrameLow)
            {
                QualityFrameLow.enabled = false;
            }
        }
        else
        {
            if (QualityFrame)
            {
                QualityFrame.enabled = false;
            }
            if (QualityFrameLow)
            {
                QualityFrameLow.enabled = true;
                QualityFrameLow.spriteName = ItemUtil.GetQualityFrameNameLow(item.ClientData.Quality);
            }
        }
    }

    /// <summary>
    /// The new marker follows NewFetched, but any item with StrengLevel above 0 never shows it.
    /// </summary>
    public void SetItemNewFlag(ClientItemData item)
    {
        if (NewFlag)
        {
            NewFlag.enabled = item.NewFetched;
            if (item.ServerData.StrengLevel > 0)
            {
                NewFlag.enabled = false;
            }
        }
    }

    public void SetItemEquiped(ClientItemData item)
    {
        if (EquipedFlag)
        {
            // Marks items whose package subtype is the equip package.
            EquipedFlag.enabled = PackageSubType.PackageSubType_Equip == item.GetPackageSubType();
        }
    }
	
	/// <summary>
	/// Only dragon soul pieces and dragon balls show stars. Other types return early and rely on
	/// Clean having hidden the label.
	/// </summary>
	public void SetItemStarNum(ClientItemData item)
	{
		ItemSubType subType = item.GetItemSubType();
		if(subType != ItemSubType.ItemSubType_DragonSoulPiece && subType != ItemSubType.ItemSubType_DragonBall)
		{
			return;
		}
		uint starNum = item.ClientData.StarNum;
		if(starNum > 0)
		{
			// The star label is built once, with a star sprite child offset to its right. It needs
			// Icon for its depth, so without Icon no stars are drawn. For StarNum 3 the label
			// reads "3".
			if(null == StarNum)
			{
				if(null == Icon)
				{
					return;
				}
				GameObject StarNumGameObject = new GameObject("StarNum");
				StarNumGameObject.transform.parent = gameObject.transform;
				StarNumGameObject.transform.clearLocalTransform();
				
				StarNum = StarNumGameObject.AddComponent<UILabel>();
				StarNum.overflowMethod = UILabel.Overflow.ResizeFreely;
				StarNum.effectStyle = UILabel.Effect.Shadow;
				StarNum.effectColor = NGUIText.ParseColor24("[4C4C4C]", 1);
				StarNum.effectDistance = new Vector2(2, 2);
				StarNum.depth = Icon.depth + 3;
				StarNum.transform.localPosition = new Vector3(-32, 30, 0);
                StarNum.pivot = UIWidget.Pivot.TopLeft;

				GameObject StarGameObject = new GameObject("StarSpr");
				StarGameObject.transform.parent = StarNum.transform;
				StarGameObject.transform.clearLocalTransform();
				StarGameObject.transform.localPosition = new Vector3(25, -6, 0);
				
				UISprite StarSpr = StarGameObject.AddComponent<UISprite>();
				StarSpr.depth = StarNum.depth;
				StarSpr.atlas = PanelManager.GetAtlas("CommonUI_7_Atlas");
                
				StarSpr.spriteName = "star_s_01";
                StarSpr.MakePixelPerfect();
			}
			
			StarNum.gameObject.SetActive(true);
			StarNum.text = starNum.ToString();
		}
		else if(StarNum)
		{
			StarNum.gameObject.SetActive(false);
		}
	}
	
    /// <summary>
    /// Always clears the slot first, which resets ItemId to 0. A closed slot then shows the lock
    /// sprite in Icon, and an open slot stays empty.
    /// </summary>
    public void SetGridOpen(bool open)
    {
        IsOpen = open;
        Clean();
        if (!Icon)
        {
            return;
        }
        if (!open)
        {
            Icon.enabled = true;
            // If the package atlas is not loaded, the sprite name is still applied to whatever
            // atlas Icon already has.
            UIAtlas atlas = PanelManager.GetAtlas("Package_0_Atlas");
            if (null != atlas)
            {
                Icon.atlas = atlas;
            }
            Icon.spriteName = "lock_01";
        }
    }
	
    /// <summary>
    /// Maps each of the five named qualities to its strengthen frame sprite; any other value gives
    /// an empty name.
    /// </summary>
    private string GetStrenghFrameName(byte quality)
    {		
		switch (quality)
		{
		case (byte)EM_Item_QUALITY.Quality_white:
			return "grid_white_02";
		case (byte)EM_Item_QUALITY.Quality_green:
			return "grid_green_02";
		case (byte)EM_Item_QUALITY.Quality_blue:
			return "grid_blue_02";
		case (byte)EM_Item_QUALITY.Quality_purplish:
			return "grid_purple_02";
		case (byte)EM_Item_QUALITY.Quality_orange:
			return "grid_orange_02";
		default:
			break;
		}
		return "";
    }
	
}


/// <summary>
/// Adds CanEquipSprite, which is shown while the slot is empty and hidden once an item is set.
/// </summary>
internal class UIEquipItemGrid : UIItemGrid
{
	public UISprite CanEquipSprite;
	
	protected override void CopyFromItemGridAgent (UIItemGridAgent agent)
	{
		base.CopyFromItemGridAgent (agent);
		if(null == agent)
        {
			return;
        }
		CanEquipSprite = agent.CanEquipSprite;
	}
	
	public override void SetGridItem (ClientItemData data)
	{
		// The base call runs Clean, which re-enables CanEquipSprite, so a null item leaves it
		// visible.
		base.SetGridItem (data);
		if(null != data && null != CanEquipSprite)
		{
            CanEquipSprite.enabled = false;
		}
	}
	
	/// <summary>
	/// Clearing the slot brings the can-equip marker back.
	/// </summary>
	public override void Clean ()
	{
		base.Clean ();
        if (null != CanEquipSprite)
		{
            CanEquipSprite.enabled = true;
		}
	}
}
/// <summary>
/// Names an item field, looked up by reflection, and a comparison between a candidate item and the
/// bound grid's item.
/// </summary>
[System.Serializable]
public class UIItemAttributeCompare
{
	public string	Property;
	public ValueCompareEnum CompFunc;
}
/// <summary>
/// Item filter built from inspector lists. An empty include list allows everything; a non-empty one
/// requires a match, and any match on an exclude list rejects the item. Rules run in declaration
/// order, and the first rule that fails returns false.
/// </summary>
public class UIItemPackageFilter : MonoBehaviour
{
	public List<PackageSubType>   IncludePackageSubType = new List<PackageSubType>();
    public List<PackageSubType>   ExludePackageSubType = new List<PackageSubType>();
	public List<ItemGeneralType>  IncludeItemGeneralType = new List<ItemGeneralType>();
    public List<ItemGeneralType>  ExludeItemGeneralType = new List<ItemGeneralType>();
    public List<ItemSubTypeRange> IncludeItemSubType = new List<ItemSubTypeRange>();
    public List<ItemSubTypeRange> ExludeItemSubType = new List<ItemSubTypeRange>();
    public List<ItemAttributeRange> IncludeItemAttribute = new List<ItemAttributeRange>();
    public List<ItemAttributeRange> ExludeItemAttribute = new List<ItemAttributeRange>();
    public List<StringItemAttributeRange> IncludeStringItemAttribute = new List<StringItemAttributeRange>();
    public List<StringItemAttributeRange> ExludeStringItemAttribute = new List<StringItemAttributeRange>();

	public virtual void Start() {}
	
	/// <summary>
	/// Package subtype, general type, subtype ranges, numeric attributes and string-named
	/// attributes are checked in that order.
	/// </summary>
	protected bool	BaseFilterItem(ClientItemData item)
	{
		if(IncludePackageSubType.Count > 0 && !IncludePackageSubType.Contains(item.GetPackageSubType()))
		{
			return false;
		}
        if (ExludePackageSubType.Count > 0 && ExludePackageSubType.Contains(item.GetPackageSubType()))
        {
            return false;
        }
		
		if(IncludeItemGeneralType.Count > 0 && !IncludeItemGeneralType.Contains(item.GetItemGeneralType()))
		{
			return false;
		}
        if (ExludeItemGeneralType.Count > 0 && ExludeItemGeneralType.Contains(item.GetItemGeneralType()))
        {
            return false;
        }
		ItemSubType itemSubType = item.GetItemSubType();
		
		#region inc item sub type
		// Include ranges are alternatives: one containing range is enough.
		if(IncludeItemSubType.Count > 0)
		{
			bool found = false;
			foreach(ItemSubTypeRange range in IncludeItemSubType)
			{
				if(range.Contains(itemSubType))
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				return false;
			}
		}
		#endregion
		
		#region exc item sub type
		if(ExludeItemSubType.Count > 0)
		{
			foreach(ItemSubTypeRange range in ExludeItemSubType)
			{
				if(range.Contains(itemSubType))
				{
					return false;
				}
			}
		}
		#endregion
		
		ItemDataEntry itemClientData = item.ClientData;
		#region inc item attribute
		// Attribute includes also pass on the first matching range.
		if(IncludeItemAttribute.Count > 0)
		{
			bool found = false;
			foreach(ItemAttributeRange range in IncludeItemAttribute)
			{
				if(CheckItemAttribute(range, item, itemClientData))
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				return false;
			}
		}
		#endregion
		
		#region exc item attribute
		if(ExludeItemAttribute.Count > 0)
		{
			foreach(ItemAttributeRange range in ExludeItemAttribute)
			{
				if(CheckItemAttribute(range, item, itemClientData))
				{
					return false;
				}
			}
		}
		#endregion
		
		#region string inc item attribute
		if(IncludeStringItemAttribute.Count > 0)
		{
			bool found = false;
			foreach(StringItemAttributeRange range in IncludeStringItemAttribute)
			{
				if(CheckStringItemAttribute(range, item, itemClientData))
				{
					found = true;
					break;
				}
			}
			if(!found)
			{
				return false;
			}
		}
		#endregion
		
		#region string exc item attribute
		if(ExludeStringItemAttribute.Count > 0)
		{
			foreach(StringItemAttributeRange range in ExludeStringItemAttribute)
			{
				if(CheckStringItemAttribute(range, item, itemClientData))
				{
					return false;
				}
			}
		}
		#endregion
		
		return true;
	}

    /// <summary>
    /// Filter kinds not listed here pass. The player checks also pass while no main player
    /// component exists, so items are not hidden before the player loads.
    /// </summary>
    protected virtual bool CheckItemAttribute(ItemAttributeRange range,  ClientItemData item, ItemDataEntry entry)
	{
		switch(range.Filter)
		{
		case ItemAttributeFilter.ItemBaseIdRange:
			return range.Contains((int)item.ItemBaseID);
		case ItemAttributeFilter.ItemEquipPosition:
			{
				if(!ItemUtil.IsEquipOrWeapon(item))
				{
					return false;
				}
				// The range bounds are inclusive: Min 2 and Max 4 test equip positions 2, 3 and 4.
				for(int i=range.Min; i <= range.Max; ++i)
				{
					if(item_define.isExistEquipPos((byte)i, entry.EquipPosition))
					{
						return true;
					}
				}
				return false;
			}
		case ItemAttributeFilter.ItemLevelLessThanMainPlayerLevel:
			{
				MainPlayerBaseComponent mpbc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
				if(null == mpbc)
				{
					return true;
				}
				// An item passes when its level is at most the player's level; the level defaults
				// to 0 when the value is missing.
				return entry.Level <= mpbc.GetValueT<uint>("Level", 0);
			}
		case ItemAttributeFilter.ItemProfessionMatchMainPlayerRole:
			{
				MainPlayerBaseComponent mpbc = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
				if(null == mpbc)
				{
					return true;
				}
                Role role = mpbc.GetValueT<Role>("Role", Role.Role_Num);
				byte prof = (byte)role;
				// Profession 0 matches every role.
				return entry.Profession == prof || 0 == entry.Profession;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// The field is looked up by name on ItemData first, and its value is read from ServerData.
	/// Otherwise it is looked up on ItemDataEntry and read from the client entry. An empty or
	/// unknown name passes, while a value that cannot convert to int fails.
	/// </summary>
	protected virtual bool CheckStringItemAttribute(StringItemAttributeRange range, ClientItemData item, ItemDataEntry entry)
	{
		if("" == range.Property)
		{
			return true;
		}
		
		int itemValue = 0;
		// Type.GetField with only a name finds public fields only.
		System.Reflection.FieldInfo info = typeof(ItemData).GetField(range.Property);
		if(null == info)
		{
			info = typeof(ItemDataEntry).GetField(range.Property);
			if(null == info)
			{
				return true;
			}
			try
			{
				itemValue = System.Convert.ToInt32(info.GetValue(entry));
			}
			catch(System.Exception)
			{
				return false;
			}
		}
		else
		{
			try
			{
				itemValue = System.Convert.ToInt32(info.GetValue(item.ServerData));
			}
			catch(System.Exception)
			{
				return false;
			}
		}
		
		return range.Contains(itemValue);	
	}
	
	/// <summary>
	/// Entry point for callers; subclasses add rules on top of BaseFilterItem.
	/// </summary>
	public virtual bool FilterItem(ClientItemData item)
	{
		return BaseFilterItem(item);
	}
}

/// <summary>
/// Adds rules that compare a candidate against the item currently in BindGrid. With no bound grid,
/// or an empty one, only the base rules apply.
/// </summary>
public class UIItemGridBindFilter : UIItemPackageFilter
{
    internal UIItemGrid BindGrid;
    public bool ExludeItemThisId = false;
    public bool ExludeItemBaseId = false;
	public bool IncludeItemBaseId = false;

    public List<UIItemAttributeCompare> ItemAttributeComparer = new List<UIItemAttributeCompare>();

    public override bool FilterItem(ClientItemData item)
    {

        if (!BaseFilterItem(item))
        {
            return false;
        }

        if (null == BindGrid)
        {
            return true;
        }
        ClientItemData bindItem = BindGrid.GridItemData;
        if (null == bindItem)
        {
            return true;
        }

        // Removes the bound item itself from the candidates.
        if (ExludeItemThisId && item.ItemThisID == bindItem.ItemThisID)
        {
            return false;
        }

        if (ExludeItemBaseId && item.ItemBaseID == bindItem.ItemBaseID)
        {
            return false;
        }
		// When set, only items with the same base id as the bound item pass.
		if(IncludeItemBaseId)
		{
			if(item.ItemBaseID != bindItem.ItemBaseID)
			{
				return false;
			}
		}

        // Every comparer must pass.
        foreach (UIItemAttributeCompare comp in ItemAttributeComparer)
        {
            if (!CheckItemAttributeCompare(comp, bindItem, item))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Resolves the property the same way CheckStringItemAttribute does, but an unknown property, a
    /// conversion failure or an unlisted CompFunc all return true here. With Compare_GT, a bound
    /// value of 50 and an item value of 60, the result is true.
    /// </summary>
    public bool CheckItemAttributeCompare(UIItemAttributeCompare comp, ClientItemData bindItem, ClientItemData item)
    {
        if ("" == comp.Property)
		{
			return true;
		}
		
		System.Reflection.FieldInfo info = typeof(ItemData).GetField(comp.Property);
		int bindValue=0, itemValue=0;
		if(null == info)
		{
			info = typeof(ItemDataEntry).GetField(comp.Property);
			if(null == info)
			{
				return true;
			}
			try
			{
				bindValue = System.Convert.ToInt32(info.GetValue(bindItem.ClientData));
				itemValue = System.Convert.ToInt32(info.GetValue(item.ClientData));
			}
			catch(System.Exception)
			{
				return true;
			}
		}
		else
		{
			try
			{
				bindValue = System.Convert.ToInt32(info.GetValue(bindItem.ServerData));
				itemValue = System.Convert.ToInt32(info.GetValue(item.ServerData));
			}
			catch(System.Exception)
			{
				return true;
			}
		}
		
		switch(comp.CompFunc)
		{
		case ValueCompareEnum.Compare_EQ:
			return itemValue == bindValue;
		case ValueCompareEnum.Compare_LT:
			return itemValue < bindValue;
		case ValueCompareEnum.Compare_GT:
			return itemValue > bindValue;
		case ValueCompareEnum.Compare_NEQ:
			return itemValue != bindValue;
		case ValueCompareEnum.Compare_LTEQ:
			return itemValue <= bindValue;
		case ValueCompareEnum.Compare_GTEQ:
			return itemValue >= bindValue;
		default:
			return true;
		}
    }
}

 /// <summary>
 /// Base click receiver for grids; the default CallItemGridClicked ignores the click.
 /// </summary>
 internal class UIItemPackageInterface1 : MonoBehaviour
{
    virtual internal void CallItemGridClicked(UIItemGrid grid) { }
}
