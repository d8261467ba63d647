using System;
using System.Collections.Generic;
using System.Linq;
using Network;
using GameLib;
using GameLib.Maths.Shapes2D;
using EasyTouch = HedgehogTeam.EasyTouch.EasyTouch;
using GestureType = HedgehogTeam.EasyTouch.EasyTouch.GestureType;
using UnityEngine;
using Vector2 = GameLib.Maths.Vector2;

public class SoulRecycleSubPanel_ChooseFragment : SubPanelBase
{
    private UIItemPackageContainerBase m_ItemPackageContainer;
    private GameObject m_ItemGridObj;
    private List<UInt32> m_SelectItems;
    private List<UIItemGrid> m_AllItems = new List<UIItemGrid>();

    public override void Awake()
    {
        base.Awake();

        m_ItemGridObj = CoreUtility.findGameObject(gameObject, "PackageBagGrid");

        InitItemContainer();
    }

    public void ToSelectItem(List<UInt32> selectItems)
    {
        m_SelectItems = selectItems;
        for (int i = 0, imax = m_AllItems.Count; i < imax; ++i )
        {
            m_AllItems[i].SetItemSelected(m_SelectItems.Contains(m_AllItems[i].GridItemId));
        }

        ResetSelectNum();
    }

    private void InitItemContainer()
    {
        GameObject container = CoreUtility.findGameObjectX(gameObject, "Background.Panel.Content");
        if (null != container)
        {
            m_ItemPackageContainer = container.AddComponent<UIItemPackageContainerBase>();
            m_ItemPackageContainer.ItemCollected += OnItemPackageCollected;
            m_ItemPackageContainer.MaxItemCount = ItemManager.Me.PackageGridInfo.MaxPackageNum;
            UIItemPackageFilter filter = container.AddComponent<UIItemPackageFilter>();
            filter.IncludePackageSubType.Add(PackageSubType.PackageSubType_Common);

            ItemSubTypeRange subtypeRange;
            subtypeRange.Min = ItemSubType.ItemSubType_DragonBall;
            subtypeRange.Max = ItemSubType.ItemSubType_DragonBall;
            filter.IncludeItemSubType.Add(subtypeRange);

            subtypeRange.Min = ItemSubType.ItemSubType_DragonSoulPiece;
            subtypeRange.Max = ItemSubType.ItemSubType_DragonSoulPiece;
            filter.IncludeItemSubType.Add(subtypeRange);

            m_ItemPackageContainer.ExternalFilter.Add(filter);
            UIItemPackageSortorBase sortor = container.AddComponent<UIItemPackageSortorBase>();
            m_ItemPackageContainer.DefaultSortor = sortor;
            sortor.OrderByItemBaseId = true;
            sortor.ItemGeneralTypePriority.Add(ItemGeneralType.ItemGeneType_Consumable);
            sortor.ItemAttributePriority.Add(new ItemAttributeSortor { Property = "Type", LessThan = true });
            sortor.ItemAttributePriority.Add(new ItemAttributeSortor { Property = "Quality" });
            sortor.ItemAttributePriority.Add(new ItemAttributeSortor { Property = "id" });

            m_ItemPackageContainer.SetItemGridTemplate<UIItemGrid>(m_ItemGridObj);
            List<ItemManagerEvent> itemManagerEvents = m_ItemPackageContainer.ListenItemManagerEvent;
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
            itemManagerEvents.AddRange(new[] {
				ItemManagerEvent.ItemAdd, ItemManagerEvent.ItemRemoved, ItemManagerEvent.CleanItem,
				ItemManagerEvent.MovingItem, ItemManagerEvent.MovedItem,
				ItemManagerEvent.UpdateItem
			});

            m_ItemPackageContainer.GridClicked += OnPackageGridClick;
#endif //UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
            m_ItemPackageContainer.ListenItemManagerEvents();
        }
    }

    private void OnPackageGridClick(UIItemGrid grid)
    {
        if (grid.GridItemId != 0)
        {
            if (grid.IsItemSelected)
            {
                m_SelectItems.Remove(grid.GridItemId);
                grid.SetItemSelected(false);
            }
            else
            {
                m_SelectItems.Add(grid.GridItemId);
                grid.SetItemSelected(true);
            }
        }

        ResetSelectNum();
    }

    internal void OnItemPackageCollected(UIItemPackageContainerBase container)
    {
        m_AllItems.Clear();
        if (m_SelectItems != null)
        {
            m_SelectItems.Clear();
        }

        UIItemGrid[] grids = m_ItemPackageContainer.gameObject.GetComponentsInChildren<UIItemGrid>();
        for (int i = 0, imax = grids.Length; i < imax; ++i )
        {
            if (grids[i].GridItemId != 0)
            {
                grids[i].SetItemSelected(false);
                m_AllItems.Add(grids[i]);
            }
        }
    }

    private void OnChooseEndClick()
    {
        gameObject.SetActive(false);
        m_SelectItems = null;

        if (null != DragonSoulRecyclePanel.Me)
        {
            DragonSoulRecyclePanel.Me.OnSelectFragmentEnd();
        }
    }

    private void OnChooseAllClick()
    {
        m_SelectItems.Clear();
        for (int i = 0, imax = m_AllItems.Count; i < imax; ++i )
        {
            if (m_AllItems[i].GridItemId != 0)
            {
                m_SelectItems.Add(m_AllItems[i].GridItemId);
                m_AllItems[i].SetItemSelected(true);
            }
        }

        ResetSelectNum();
    }

    private void ResetSelectNum()
    {
        String str = Localization.Get("SoulRecycle_HaveChoose");
        str = String.Format(str, m_SelectItems.Count, m_AllItems.Count);
        UIControlUtil.SetLabelText(gameObject, "SelectNum", str);
    }
}

//策划需求: 屏幕上出现Enamey指引箭头
public class FightingSubPanel_EnemyDirect : SubPanelBase
{
	public static FightingSubPanel_EnemyDirect Me;
	GameObject m_ArrowsParentObj;
    //箭头预制件
    GameObject m_ArrowsGridObj;

    Camera uiCamera;
	Country m_PlayerCountry = Country.Country_Neutral;

    List<ulong> m_Enemys = new List<ulong>();
	List<GameObject> m_Pointers = new List<GameObject>();
	List<GameObject> m_DisablePointer = new List<GameObject>();

	public override void Awake()
	{
		Me = this;
		base.Awake();

		if (null == uiCamera)
		{
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}

        m_ArrowsParentObj = CoreUtility.findGameObject(gameObject, "Parent");
        m_ArrowsGridObj = CoreUtility.findGameObject(gameObject, "Grid");
	}

	public override void OnEnable()
	{
		base.OnEnable();

		EntityBaseComponent entity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if ( null != entity )
		{
			entity.ConnectProperty("Country", OnPropertyCountryChanged);
		}

	}

	public override void OnDisable()
	{
		base.OnDisable();

		Clear();
	}

	void OnPropertyCountryChanged(string property, object oldVal, object newVal)
	{
		m_PlayerCountry = (Country)newVal;
	}

	public override void OnDestroy()
	{
		Me = null;
		base.OnDestroy();
	}

	void Update()
	{
		FindEnemys();
		FilterOuterEnemy();
		ResetPointerPosition();
	}

	void Clear()
	{
		m_Enemys.Clear();
		DisableAllPointer();
	}

	void DisableAllPointer()
	{
		for (int i = 0, imax = m_Pointers.Count; i < imax;++i )
		{
			m_Pointers[i].SetActive(false);
		}
		m_DisablePointer.AddRange(m_Pointers);
		m_Pointers.Clear();
	}

	void FilterOuterEnemy()
    {
	    Vector3 center = new Vector3(Camera.main.pixelWidth*0.5f, Camera.main.pixelHeight*0.5f, 0.0f);

		Vector3 pp = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());
        Vector3 dir = new Vector3(0, 1, 0);

	    int recycleIndex = 0;
        for (int i = m_Enemys.Count - 1; i >= 0; --i)
        {
			Vector3 p = EntityUtil.GetEntityPosition(m_Enemys[i]);
            
	        Vector3 planep = Camera.main.WorldToScreenPoint(p);
            if (planep.z < 0.0f)
            {
                Vector3 d = p - pp;
                d.y = 0;
                Vector3 tmp = Camera.main.transform.InverseTransformDirection(d);
                tmp.y = tmp.z;
                tmp.z = 0;
                planep = center + tmp * Mathf.Max(Screen.width, Screen.height);
            }


            if ( planep.x < 0 || planep.y < 0 || planep.x > Camera.main.pixelWidth || planep.y > Camera.main.pixelHeight)
            {
                Vector2 intersect;
                float angle = Quaternion.FromToRotation(dir, planep - center).eulerAngles.z;
                Vector3 oncirclep = Vector3.zero;
                var planeP = new Vector2(center.x, center.y);
                var enemyP = new Vector2(planep.x, planep.y);
                var mt1 = new Vector2(0, Camera.main.pixelHeight);
                var mt2 = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
                var mt3 = new Vector2(Camera.main.pixelWidth, 0);
                var mt4 = new Vector2(0, 0);

                //检测线段是否与视锥边界线段相交，求出相交点
                if (LineTools.LineIntersect2(planeP, enemyP, mt1, mt2, out intersect))
                {
                    oncirclep.x = intersect.X;
                    oncirclep.y = intersect.Y;
					AddOnePointer(uiCamera.ScreenToWorldPoint(oncirclep), angle, recycleIndex++);
 
                }
                else if (LineTools.LineIntersect2(planeP, enemyP, mt2, mt3, out intersect))
                {
                    oncirclep.x = intersect.X;
                    oncirclep.y = intersect.Y;
                    AddOnePointer(uiCamera.ScreenToWorldPoint(oncirclep), angle, recycleIndex++);
                }
                else if (LineTools.LineIntersect2(planeP, enemyP, mt3, mt4, out intersect))
                {
                    oncirclep.x = intersect.X;
                    oncirclep.y = intersect.Y;
                    AddOnePointer(uiCamera.ScreenToWorldPoint(oncirclep), angle, recycleIndex++);
                }
                else if (LineTools.LineIntersect2(planeP, enemyP, mt4, mt1, out intersect))
                {
                    oncirclep.x = intersect.X;
                    oncirclep.y = intersect.Y;
                    AddOnePointer(uiCamera.ScreenToWorldPoint(oncirclep), angle, recycleIndex++);
                }
            }
            else
            {
                //在视锥范围则无需显示
				m_Enemys.RemoveAt(i);
            }
			
        }

		if (m_Pointers.Count > m_Enemys.Count)
		{
			for (int i = m_Enemys.Count, imax = m_Pointers.Count; i < imax;++i )
			{
				m_Pointers[i].SetActive(false);
				m_DisablePointer.Add(m_Pointers[i]);
			}
			m_Pointers.RemoveRange(m_Enemys.Count, m_Pointers.Count - m_Enemys.Count);
		}
	}

	void AddOnePointer(Vector3 position, float angle, int index)
	{
		GameObject one = null;
		if (index >= m_Pointers.Count)
		{
			if (m_DisablePointer.Count > 0)
			{
				one = m_DisablePointer[0];
				one.SetActive(true);
				m_DisablePointer.RemoveAt(0);
			}
			else
			{
				one = NGUITools.AddChild(m_ArrowsParentObj, m_ArrowsGridObj);
			}
			m_Pointers.Add(one);
		}
		else
		{
            one = m_Pointers[index];
		}

        if (null != one)
        {
            one.name = index.ToString();
            one.SetActive(true);
            one.transform.position = position;
            one.transform.eulerAngles = new Vector3(0.0f, 0.0f, angle);
        }
	}

	void ResetPointerPosition()
	{

	}

	void FindEnemys()
	{
		m_Enemys.Clear();
		EntityManager.Me.ForeachEntities(ForeachEnemy);
	}

	bool ForeachEnemy(EntityComponent entity)
	{
		if (entity.HasEntityState(EntityStateIndex.ES_DEAD))
		{
			return true;
		}

		SceneEntryType type = EntityUtil.GetEntityType(entity.EntityID);
		if (SceneEntryType.SceneEntry_NPC == type)
		{
			UInt32 logicId = entity.GetValueT<uint>("LogicID", 0);
			NpcProperty np = RCD.NpcProperty((int)logicId);
			
            if (np == null)
            {
                return true;
            }

			if (NPC_TYPE.NpcMonster != np.Type)
			{
				return true;
			}

			if (ENTITY_BILLBOARD_TYPE.BLB_NPC_NONE == np.HasNamePanel)
			{
				return true;
			}
			Country contry = entity.GetValueT<Country>("Country", Country.Country_Neutral);
			if (Country.Country_Neutral == contry)
			{
				return true;
			}

			if (m_PlayerCountry == contry)
			{
				return true;
			}
		}
		else if (SceneEntryType.SceneEntry_Player == type)
		{
			if (entity.IsMainPlayer)
			{
				return true;
			}

			//友军
			if (Country.Country_YuLiu5 != m_PlayerCountry)
			{
				Country contry = entity.GetValueT<Country>("Country", Country.Country_Neutral);
				if (m_PlayerCountry == contry)
				{
					return true;
				}
			} 
		}
		else
		{
			return true;
		}

		m_Enemys.Add(entity.EntityID);
		return true;
	}

}

//200温度提示面板 增加连击动态显示
public class FightTopDepthPanel : PanelBase
{
	private const float CombTime = 3;
	private const float CombLastTime = 2;
	private const UInt32 CombStartNum = 3;

	public static FightTopDepthPanel Me;

	private GameObject	m_ComboObj;

	private GameObject m_ComboGrid;
	private GameObject m_CombTable;
	private UIPlayTween m_PlayTween;

	private float m_LastAttackTime = 0.0f;
	private UInt32 m_ComboNum = 0;
	private List<UInt32> m_NumList = new List<uint>();

	public FightTopDepthPanel()
	{
		Me = this;

		UtilGlobalEvent.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
	}

	protected override void OnPanelAttach()
	{
		IsNeedShowPlayerCurrency = false;
		base.OnPanelAttach();

		m_ComboObj = CoreUtility.findGameObject(gameObject, "CombShow");
		m_ComboObj.SetActive(false);
		m_PlayTween = m_ComboObj.GetComponent<UIPlayTween>();

		m_ComboGrid = CoreUtility.findGameObject(gameObject, "ComboGrid");
		m_ComboGrid.SetActive(false);
		m_CombTable = CoreUtility.findGameObject(m_ComboObj, "NumGridTable");
	}

	private void OnRunHandlerEnter(object arg)
	{
		m_LastAttackTime = 0;

		if ( MapFieldType.Rest != RunHandler.CurrentMapFieldType )
		{
			ShowPanel();
		}
	}

	public void OnPlayerDamageGenerate()
	{
		if (null == gameObject)
		{
			return;
		}

		MainPlayerBaseComponent entity = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null != entity)
		{
			float realTime = Time.realtimeSinceStartup;
			if (realTime - m_LastAttackTime < CombTime || 
				m_LastAttackTime < 0.001f)
			{
				if (++m_ComboNum >= CombStartNum)
				{
					m_ComboObj.SetActive(true);

					UtilGlobalTimer._RemoveTimer(OnComboShowTimer);
					UtilGlobalTimer._AddTimer(0.2f, OnComboShowTimer);

					UtilGlobalTimer._RemoveTimer(OnComboContinueTimer);
					UtilGlobalTimer._AddTimer(0.2f, OnComboContinueTimer);

					ShowComboAnimation();
				}
			}
			else
			{
				m_ComboNum = 1;
				m_ComboObj.SetActive(false);
				UtilGlobalTimer._RemoveTimer(OnComboShowTimer);
			}
			m_LastAttackTime = realTime;
		}
	}

	private void OnComboShowTimer()
	{
		if ( Time.realtimeSinceStartup - m_LastAttackTime > CombLastTime )
		{
			m_ComboObj.SetActive(false);
		}
	}

	private void OnComboContinueTimer()
	{
		if (Time.realtimeSinceStartup - m_LastAttackTime > CombTime )
		{
			m_ComboNum = 0;
			m_ComboObj.SetActive(false);
		}
	}

	private void ShowComboAnimation()
	{
		if (null == m_ComboObj)
		{
			return;
		}

		NumToComboAnimation(m_ComboNum);
		m_PlayTween.Play(true);
	}

	private void NumToComboAnimation(UInt32 num)
	{
		if (0 == num )
		{
			return;
		}
		m_NumList.Clear();
		while(num > 0)
		{
			UInt32 a = num % 10;
			num = num / 10;
			m_NumList.Insert(0, a);
		}

		for (int i = 0, imax = m_NumList.Count; i < imax;++i )
		{
			NumToSprite(m_NumList[i], i);
		}

		int index = m_NumList.Count;
		GameObject numObj = CoreUtility.findGameObject(m_CombTable, "Num_" + index.ToString());
		while (null != numObj)
		{
			numObj.SetActive(false);
			++index;
			numObj = CoreUtility.findGameObject(m_CombTable, "Num_" + index.ToString());
		}

		UITable table = m_CombTable.GetComponent<UITable>();
		if (null != table)
		{
			table.Reposition();
		}

	}

	private void NumToSprite(UInt32 num, int index)
	{
		String back = "number_hits_0";
		String numName = "Num_" + index.ToString();
		GameObject numObj = CoreUtility.findGameObject(m_CombTable, numName);

		if (null == numObj)
		{
			numObj = NGUITools.AddChild(m_CombTable, m_ComboGrid);
			numObj.name = numName;
		}

		if ( null != numObj )
		{
			numObj.SetActive(true);
			UISprite sp = numObj.GetComponent<UISprite>();
			if (null != sp)
			{
				sp.spriteName = back + num.ToString();
				sp.MakePixelPerfect();
			}
		}
	}
}


//首充2 面板
public class FirstCharge2Panel : PanelBase
{
	public static FirstCharge2Panel Me;
	private List<uint> m_TempItemThisids = new List<uint>();

	public FirstCharge2Panel()
	{
		Me = this;
	}

	protected override void OnPanelAttach()
	{
		IsNeedAdjustPanelDepth = true;
		IsNeedShowPanelEffect = true;
		IsNeedShowPlayerCurrency = false;

		base.OnPanelAttach();

		UIItemGridAgent[] gridAgents = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
		foreach (UIItemGridAgent uiItemAgent in gridAgents)
		{
			UIItemGrid grid = CoreUtility.AttachUniqueComponent<UIItemGrid>(uiItemAgent.gameObject);
			grid.CopyFromAgent();
			grid.ClickCallBack = UIItemGrid.ItemGridClickCallback_ShowTempTips;
		}

		SetContent();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		SetContent();
	}

	public override void OnDisable()
	{
		RemoveTempItems();
		base.OnDisable();
	}

	private void RemoveTempItems()
	{
		for (int i = 0, imax = m_TempItemThisids.Count; i < imax; ++i )
		{
			ItemManager.Me.RemoveTempItem(m_TempItemThisids[i]);
		}

		m_TempItemThisids.Clear();
	}

	private void SetContent()
	{
		RemoveTempItems();

		GiftDataEntry entry = RCD.GiftDataEntry(4114);
		if (entry == null)
		{
		    return;
		}

		List<UInt32> giftItems = entry.GiftItems;
		if (giftItems.Count < 1)
		{
			return;
		}

		SetRoleContent(giftItems[0]);

		List<AwardItem> extraItems = new List<AwardItem>();

		for (int i = 1, imax = giftItems.Count; i < imax; ++i)
		{
			GiftItem gItem = RCD.GiftItem(giftItems[i]);
			if (null != gItem)
			{
				AwardItem item = new AwardItem();
				item.item_id = gItem.Item;
				item.item_num = gItem.Num;
				extraItems.Add(item);
			}
		}

		uint money = entry.Money;
		if (0 != money)
		{
			AwardItem item = new AwardItem();
			item.item_id = 1005;
			item.item_num = money;
			extraItems.Add(item);
		}

		SetExtraItemContent(extraItems);
	}

	private void SetRoleContent(uint weaponItem)
	{
		EntityBaseComponent entity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		Role role = Role.Role_Num;

		role = entity.GetValueT<Role>("Role", Role.Role_Num);

		GameObject soul = CoreUtility.findGameObjectX(gameObject, "Background.Item.Soul");

		GiftItem gItem = RCD.GiftItem(weaponItem);
		DragonSoulEntry dre = null;
		if (null != gItem)
		{
			dre = RCD.DragonSoulEntryByActiveID((int)gItem.Item);
		}

		String content = "";
		String quality = "";
		if (null != soul)
		{
			if ( dre != null )
			{
				CoreUtility.findGameObjectComponent<UISprite>(soul, "Icon").spriteName = ItemUtil.dragonSoulIcon[(int)dre.Group][(int)role];
				UIControlUtil.SetLabelText(soul, "StarNum", dre.MaxStarNum.ToString());
				content = Localization.Get("First_Soul" + dre.Group.ToString());
				quality = Localization.Get("First_Quality" + dre.StarQuality.ToString());
			}
			UIControlUtil.SetLabelText(soul, "Name", quality + content);
		}
	}

	private void SetExtraItemContent(List<AwardItem> extItems)
	{
		GameObject gItem = CoreUtility.findGameObjectX(gameObject, "Background.Item");
		for (int i = 0, imax = extItems.Count; i < imax; ++i)
		{
			ClientItemData itemData = ItemManager.Me.AddTempItemByBaseId1(extItems[i].item_id);
			if (null == itemData)
			{
				return;
			}
			m_TempItemThisids.Add(itemData.ItemThisID);

			itemData.ServerData.item_base.num = extItems[i].item_num;
			UIItemGrid itemGrid = CoreUtility.findGameObjectComponentX<UIItemGrid>(gItem, "Item_" + i.ToString());
			if (null != itemGrid)
			{				
				itemGrid.SetGridItem(itemData);
			}
		}
	}

	private void OnPayButtonClick()
	{
		GetChargeOrderNumber cOrder = new GetChargeOrderNumber();
		cOrder.product_id = (UInt32)FirstCharge2.FIRST_CHARGE2_GIFT;
		Message.SendCommand(ClientCmdFirstNumber.CHARGE_CLIENTCMD, charge_command.GET_CHARGE_ORDER_NUMBER_C, cOrder);
	}
}
