/*
 * Keeps the local player's head-up panel up to date: HP bar and label, a rage bar that doubles as
 * a transformation timer, the player's name and title sprite, and the panel's position above the
 * player's head. The constructor subscribes to global events, so the panel shows on entering the
 * run state or on revive and closes on death. OnEnable fills every value and hides the HP group in
 * Rest map fields. The public setters refresh single parts without re-enabling the panel, and
 * UpdateAfterCamera moves the panel to follow the player.
 */
using System;
using UnityEngine;

public class MainPlayerHpPanel : PanelBase
{
    /// <summary>
    /// Static reference to the most recently constructed instance, assigned in the constructor.
    /// </summary>
    public static MainPlayerHpPanel Me;

    public MainPlayerHpPanel()
    {
        Me = this;
        // Entering the run handler and the revive command both show the panel, and main-player
        // death closes it.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnMainPlayerDeath, OnMainPlayerDeath);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnRelivePlayerDeathReliveClientCmd, OnRelivePlayerDeathReliveClientCmd);
    }

    Camera uiCamera;
    UITable m_LayoutTable;
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        // The camera that renders this panel's layer; UpdateHpItemPosition uses it to turn the
        // screen position back into UI world space.
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        m_LayoutTable = CoreUtility.findGameObjectComponent<UITable>(gameObject, "LayoutTable");
    }

    private void OnRunHandlerEnter(object arg)
    {
        ShowPanel();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        MapFieldType mapFieldType = RunHandler.CurrentMapFieldType;
        // The "PlayerHp" group is hidden only when the current map field type is Rest, and shown
        // for every other type.
        CoreUtility.findGameObject(gameObject, "PlayerHp").SetActive(!(MapFieldType.Rest == mapFieldType));
		
		SetMainPlayerTitle();
        // The HP set before the panel was loaded.
        SetMainPlayerHp();

        MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == mainPlayer)
        {
            CoreUtility.findGameObjectComponent<UILabel>(gameObject, "PlayerName").text = "";
        }
        else
        {
            CoreUtility.findGameObjectComponent<UILabel>(gameObject, "PlayerName").text = mainPlayer.GetValueT<string>("EntityName", "");
        }

		// Called after the title and name have changed, so the table lays out its children with
		// their new sizes and active states.
		m_LayoutTable.Reposition();
    }

    /// <summary>
    /// Raises the player's world position by a head offset, projects it to the screen through
    /// Camera.main, then back through the UI camera. The local position is floored to whole units,
    /// z is zeroed and scale is reset to one. Example: a player at y=5 gets 7.2, or 8 while
    /// DragsoulTransId is non-zero. Any exception is swallowed, so the panel keeps its last
    /// position.
    /// </summary>
    void UpdateHpItemPosition()
    {
        try
        {
            if (null == gameObject)
            {
                return;
            }
            MainPlayerBaseComponent mainBase = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null == mainBase)
            {
                // If there is no main player component, the panel closes itself instead of
                // tracking.
                ClosePanel();
                return;
            }
            Vector3 worldPos = mainBase.transform.position;
            Vector3 pos = worldPos;
            if (mainBase.GetValueT<uint>("DragsoulTransId", 0) != 0)
            {
                pos.y += 3f;
            }
            else
            {
                pos.y += 2.2f;
            }
            Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
            pos = uiCamera.GetComponent<Camera>().ScreenToWorldPoint(screenPos);
            Transform trans = gameObject.transform;
            trans.position = pos;
            screenPos = trans.localPosition;
            // FloorToInt rounds down, so 123.7 becomes 123 and -4.2 becomes -5.
            screenPos.x = Mathf.FloorToInt(screenPos.x);
            screenPos.y = Mathf.FloorToInt(screenPos.y);
            screenPos.z = 0;
            trans.localPosition = screenPos;
            trans.localScale = Vector3.one;
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Public entry point for repositioning; it only runs UpdateHpItemPosition.
    /// </summary>
    public void UpdateAfterCamera()
    {
        UpdateHpItemPosition();
    }

	/// <summary>
	/// 设置玩家称号
	/// </summary>
	public void SetMainPlayerTitle()   
	{
		if (null == gameObject) 
			return;

		UISprite titleUISprite = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "TitleImage");
		if(null == titleUISprite)
			return;

		MainPlayerBaseComponent mainPlayer = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
		if (null == mainPlayer) 
			return;

		// A title id of 0, or an id with no Title record, hides the title sprite and leaves the
		// layout untouched.
		uint uTitleId = mainPlayer.GetValueT<uint>("RoleTitleId", 0);
		if(uTitleId == 0)
		{
			titleUISprite.gameObject.SetActive(false);
			return;
		}

		Title titleData = RCD.SelectDic<uint, Title>(uTitleId);
		if(null == titleData)
		{
			titleUISprite.gameObject.SetActive(false);
			return;
		}

		titleUISprite.gameObject.SetActive(true);

		UIAtlas titleAtlas = PanelManager.GetAtlas(titleData.TitleAtlas);
		// An already loaded atlas is assigned directly; otherwise the sprite is asked to request
		// the atlas by name.
		if (null != titleAtlas) 
		{
			titleUISprite.atlas = titleAtlas;		
		}
		else		
		{
			titleUISprite.requestAtlas(titleData.TitleAtlas);		
		}

		UISpriteAnimation titleAnim = CoreUtility.AttachUniqueComponent<UISpriteAnimation>(titleUISprite.gameObject);

		// A non-zero framerate plays the frames whose names start with TitleImage at that rate,
		// restarting from the first frame. A zero framerate disables the animation and shows the
		// single sprite TitleImage at its pixel size.
		if(titleData.Framerate!=0)
		{
			titleAnim.enabled = true;
			titleAnim.namePrefix = titleData.TitleImage;
			titleAnim.framesPerSecond = (int)titleData.Framerate;
			titleAnim.RebuildSpriteList();
			titleAnim.ResetToBeginning();
		}
		else
		{
			titleAnim.enabled = false;
			titleUISprite.spriteName = titleData.TitleImage;
			titleUISprite.MakePixelPerfect();
		}
		m_LayoutTable.Reposition();
	}					

    public void SetMainPlayerHp()    
    {
        if (null == gameObject) return;
        // The bar fill is hp/maxhp; when maxhp is 0 it stays 0 and no division happens. Example:
        // 750 of 1000 gives 0.75 and the label "750/1000". Without a head component nothing is
        // updated.
        float hpProgeressValue = 0;
        EntityHeadComponent compHead = EntityManager.Me.GetPlayerComponent<EntityHeadComponent>();
        if (null != compHead)
        {
            uint maxhp = compHead.GetValueT<uint>("MaxHP", 0);
            uint hp = compHead.GetValueT<uint>("HP", 0);
            if (maxhp != 0)
            {
                hpProgeressValue = (float)hp / (float)maxhp;
            }
            UIControlUtil.SetProgressBarPercent(gameObject, "HP_progress", hpProgeressValue);
            UIControlUtil.SetLabelText(gameObject, "Player_Hp", hp.ToString() + "/" + maxhp.ToString());
        }
    }
    public void ChangeRageSprite(bool transing)
    {
        if (null == gameObject) return;
        // The foreground uses bar_mp_02 while transforming and bar_mp_01 otherwise, and the bar is
        // then refilled from the matching source.
        CoreUtility.findGameObjectComponentX<UISprite>(gameObject, "Rage_progress.Foreground").spriteName = transing ? "bar_mp_02" : "bar_mp_01";
        if (transing)
        {
            SetMainPlayerDragonsoul();
        }
        else
        {
            SetMainPlayerRage();
        }
    }

    public void SetMainPlayerRage()
    {
        if (null == gameObject) return;
        // Same ratio rule as HP: Rage/MaxRage, with 0 used when MaxRage is 0.
        float rageProgeressValue = 0;
        EntityBaseComponent entity = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != entity)
        {
            uint maxrage = entity.GetValueT<uint>("MaxRage", 0);
            uint curRage = entity.GetValueT<uint>("Rage", 0);
            if (maxrage != 0)
            {
                rageProgeressValue = (float)curRage / (float)maxrage;
            }
            UIControlUtil.SetProgressBarPercent(gameObject, "Rage_progress", rageProgeressValue);
            UIControlUtil.SetLabelText(gameObject, "Player_Rage", curRage.ToString() + "/" + maxrage.ToString());
        }        
    }

    public void SetMainPlayerDragonsoul()
    {
        if (null == gameObject) return;
        float rageProgeressValue = 0;
        MainPlayerHpComponent mainHp = EntityManager.Me.GetPlayerComponent<MainPlayerHpComponent>();
        if (null == mainHp) return;
        DragonSoulData transSoulData = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(
                TSingleton<DragonSoulManager>.Me.TransThisId);
        if (null == transSoulData) return;
        // timeRemain holds the seconds elapsed since the transformation began. The bar shows the
        // remaining share 1 - elapsed/translate_time, clamped to 0..1. Example: translate_time 20
        // and 5 seconds elapsed gives 0.75; after 20 seconds it gives 0. The label is cleared in
        // this mode.
        float timeRemain = Time.realtimeSinceStartup - mainHp.DragsoulTransBeginTime;
        rageProgeressValue = Mathf.Clamp01(1 - timeRemain / transSoulData.translate_time);

        UIControlUtil.SetProgressBarPercent(gameObject, "Rage_progress", rageProgeressValue);
        UIControlUtil.SetLabelText(gameObject, "Player_Rage", "");
    }

    void OnMainPlayerDeath(object arg)
    {
        ClosePanel();
    }

    void OnRelivePlayerDeathReliveClientCmd(object arg)
    {
        ShowPanel();
    }
}
