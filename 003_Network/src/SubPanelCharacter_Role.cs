/*
 * Drives a character panel with three areas: a rotatable 3D model of the player, a stats page and
 * an item bag. Awake looks up these areas, builds the bag and equipment containers and listens for
 * bag-size events. OnEnable subscribes to player property groups, and their handlers fill labels
 * and grade sprites. The avatar handler also creates a separate UI entity and renders it into the
 * panel's texture. Stat changes are shown by comparing a saved snapshot with fresh values,
 * followed by a timer that shows random digits before settling. Several methods share the one UI
 * entity that is looked up by a fixed ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubPanelCharacter_Role : SubPanelBase
{
    
    /// <summary>
    /// Parent of the model texture and the Equip_Bag slots; stays visible on both the property and
    /// the package page.
    /// </summary>
    private GameObject m_Role_Model;
    private GameObject m_Role_Property;
    private GameObject m_Role_Package;
    private UIItemPackageContainerPackage m_ItemPackageContainer;
    /// <summary>
    /// Read-only access to the bag container that InitItemContainer creates; it is null if the
    /// container object was not found.
    /// </summary>
    internal UIItemPackageContainerPackage ItemPackage
    {
        get
        {
            return m_ItemPackageContainer;
        }
    }

    /// <summary>
    /// Set once the package page has been shown and cleared by ShowRoleProperty, so ShowRolePackage
    /// clears the new-item flags only when the bag is reopened straight from the bag page.
    /// </summary>
    bool HasOpenedPackage = false;
    /// <summary>
    /// Names observed as one group by OnMainPlayerPropertiesChanged; each name plus "_text" must
    /// match a label under this panel. _ConnectProperties fills the list only if it is empty, so
    /// entries set in the inspector replace the default set.
    /// </summary>
    public List<string> m_MainPlayerProperties = new List<string>();
    /// <summary>
    /// Appearance properties that OnMainPlayerAvatarPropertiesChanged copies onto the UI entity so
    /// the preview model matches the player.
    /// </summary>
    public List<string> m_MainPlayerAvatarProperties = new List<string>();

    public override void Awake()
    {
        base.Awake();

        // The three child areas are cached first because InitItemContainer and later lookups
        // search inside them.
        m_Role_Model = CoreUtility.findGameObject(gameObject, "Role_Model");
        m_Role_Package = CoreUtility.findGameObject(gameObject, "Role_Package");
        m_Role_Property = CoreUtility.findGameObject(gameObject, "Role_Property");
        GameObject textureObject = CoreUtility.findGameObject(m_Role_Model, "RoleModelTexture");
        UICharOnDrag charOnDragScript = textureObject.AddComponent<UICharOnDrag>();
        charOnDragScript.onDrag += OnDragOverCharacter;
        // Must run before RefreshPackageGrid below, which dereferences m_ItemPackageContainer.
        InitItemContainer();
        GameObject okButton = CoreUtility.findGameObject(gameObject, "Char_OKBtn");

        // Each time the bag grid layout changes, the opened and maximum grid counts are pushed
        // into the container again; the initial call applies the current counts at once.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.ItemManager_RefreshPackageGrid, RefreshPackageGrid);
        RefreshPackageGrid(null);
        // Found here because Unity runs Awake before OnEnable, and OnEnable's
        // ResetChangeAttackHpMaxData needs this object.
        PropertyChange = CoreUtility.findGameObject(m_Role_Model, "PropertyChange");
    }
    /// <summary>
    /// Baseline stats from the last reset, compared against newProperty to choose the up or down
    /// arrows.
    /// </summary>
    TempRoleProperty tempRoleProperty = new TempRoleProperty();
    /// <summary>
    /// Latest stats read in ShowRolePropertyChange; the timer's final step writes these to the
    /// labels.
    /// </summary>
    TempRoleProperty newProperty = new TempRoleProperty();
    public void ShowRoleProperty()
    {
        // Leaving the bag page clears the flag, so the next bag open keeps the new-item markers
        // set.
        HasOpenedPackage = false;
        m_Role_Package.SetActive(false);
        m_Role_Model.SetActive(true);
        m_Role_Property.SetActive(true);
        EntityBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComp)
        {
            // Hooks the Power property so the combat-power label follows later changes, then calls
            // the handler once to fill the label now; the handler ignores its arguments.
            playerComp.ConnectProperty("Power", OnMainPlayerPowerChanged);
            OnMainPlayerPowerChanged(null, null, null);
            UIControlUtil.SetLabelText(m_Role_Property, "UserID_text", EntityUtil.GetEntityId(playerComp.EntityID).ToString());

        }
    }
    /// <summary>
    /// Reads Power again from the player and ignores the passed values, which is why callers can
    /// pass nulls. A power of 1200 shows as the localized combat-power text, a space, then "1200".
    /// </summary>
    void OnMainPlayerPowerChanged(string PropertyID, object oldValue, object newValue)
    {
        EntityBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComp)
        {
            uint value = playerComp.GetValueT<uint>("Power", 0);
            UIControlUtil.SetLabelText(m_Role_Model, "Power", Localization.Get("Text_CombatPower") + " " + value.ToString());
        }
    }
    public void ShowRolePackage()
    {
        m_Role_Property.SetActive(false);
        m_Role_Model.SetActive(true);
        m_Role_Package.SetActive(true);
        CoreUtility.findGameObject(m_Role_Package, "PackageOperate").SetActive(true);
        CoreUtility.findGameObject(m_Role_Package, "ItemOperate").SetActive(false);
        // On the second and later opens from the bag page, every item's NewFetched flag is
        // cleared, so new-item markers last for one viewing.
        if (HasOpenedPackage)
        {
            foreach (ClientItemData CID in TSingleton<ItemManager>.Me.ItemDataDic.Values)
            {
                CID.NewFetched = false;
            }
        }
        // Re-collects the items, re-lays out the table and scrolls back to the top, in that order,
        // so the scroll view measures the rebuilt table.
        m_ItemPackageContainer.ReCollectionItem();
        m_ItemPackageContainer.GetComponent<UITable>().Reposition();
        m_ItemPackageContainer.GetComponentInParent<UIScrollView>().ResetPosition();
        // Set after the flag check above, so the first open skips the clearing.
        HasOpenedPackage = true;
        EntityBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComp)
        {
            playerComp.ConnectProperty("Power", OnMainPlayerPowerChanged);
            OnMainPlayerPowerChanged(null, null, null);
            UIControlUtil.SetLabelText(m_Role_Property, "UserID_text", EntityUtil.GetEntityId(playerComp.EntityID).ToString());

        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Re-creating the observe groups here makes the labels and model refresh each time the
        // panel is shown.
        _ConnectProperties();

        // The preview entity may exist from an earlier showing; it is re-activated and turned to
        // face forward again.
        GameObject avatar = EntityManager.Me.GetEntity(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, 1));
        if (null != avatar)
        {
            avatar.SetActive(true);
            ResetCharacterRotate();
        }
        // Takes a fresh stat baseline so the next change animation compares against the values
        // from when the panel opened.
        ResetChangeAttackHpMaxData();
        RefreshPackageGrid(null);

        EntityBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComp)
        {
            UILabel guildLabel = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "Guild_text");
            string curGuildName = playerComp.GetValueT<string>("Guild", "");
            if (string.IsNullOrEmpty(curGuildName))
            {
                // An empty or missing Guild value shows the localized no-guild text instead of a
                // blank label.
                guildLabel.text = Localization.Get("No_Guild");
            }
            else
            {
                guildLabel.text = curGuildName;
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Releases the model texture only when this object itself was deactivated; see
        // DetachUIEntity.
        DetachUIEntity();
    }

    /// <summary>
    /// Builds the offscreen preview entity under the shared UI entity root with the fixed UI ID
    /// used by every lookup in this class. It puts it on the UIEntity layer and sets up a
    /// scene-to-texture camera. The camera only sees that layer, so only the preview model lands in
    /// the texture.
    /// </summary>
    public static GameObject CreateCharacterPanelUIEntity()
    {
        ulong entryID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, 1);
        GameObject obj = new GameObject("UIEntity_" + entryID.ToString());
        obj.transform.parent = Util.UIEntityRoot.transform;
        obj.transform.localPosition += new Vector3(0, 0, 0);
        EntityCreator.CreateViewEntity(obj, entryID, false, "UIEntity");
        // The layer is applied to the whole hierarchy so that the culling mask below catches the
        // model.
        CoreUtility.setGameObject_layer(obj.transform, LayerMask.NameToLayer("UIEntity"));
        obj.SetActive(true);
        EntityUtil.PreInitEntity(obj);

        // Texture size, camera placement, look-at offset, field of view and background are stored
        // before InitEntity and AttachCamera, which run afterwards and can use them.
        SceneTextureParameter param = new SceneTextureParameter(347, 527);
        param.m_CullingMask = 1 << LayerMask.NameToLayer("UIEntity");
        param.m_CameraPosition = new Vector3(-0.1f, 3.0f, 8.0f);
        param.m_CameraLookAtOffset = new Vector3(0, 0.8f, 0);
        param.FieldOfView = 20.0f;
        param.BackgroundImage = "pic_botton_01";

        UISceneTargetTextureController sceneTexture = CoreUtility.AttachUniqueComponent<UISceneTargetTextureController>(obj);
        sceneTexture.m_Parameter = param;
        EntityUtil.InitEntity(obj);
        sceneTexture.AttachCamera("");
        return obj;
    }

    /// <summary>
    /// Subscribes the stats and appearance groups on the player and forces a first update. It also
    /// fills the role label and the experience bar once.
    /// </summary>
    void _ConnectProperties()
    {
        if (m_MainPlayerProperties.Count == 0)  
        {
            m_MainPlayerProperties.Add("EntityName");
            m_MainPlayerProperties.Add("Level");
            m_MainPlayerProperties.Add("MaxHP");
            m_MainPlayerProperties.Add("Attack");
            m_MainPlayerProperties.Add("Crit");
            m_MainPlayerProperties.Add("Vampire");
            m_MainPlayerProperties.Add("Resist");
            m_MainPlayerProperties.Add("Anti");
        }

        if (m_MainPlayerAvatarProperties.Count == 0)
        {
            m_MainPlayerAvatarProperties.Add("ModelName");
            m_MainPlayerAvatarProperties.Add("ModelMeshName");
            m_MainPlayerAvatarProperties.Add("MainWeaponName");
            m_MainPlayerAvatarProperties.Add("ViceWeaponName");
        }

        EntityBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != playerComp)
        {
            // Each group is removed before it is created, so repeated enables of the panel do not
            // stack extra callbacks for the same handler.
            playerComp.RemoveObserveGroup(OnMainPlayerPropertiesChanged);
            playerComp.CreateObserveGroup(m_MainPlayerProperties, OnMainPlayerPropertiesChanged);

            playerComp.RemoveObserveGroup(OnMainPlayerAvatarPropertiesChanged);
            playerComp.CreateObserveGroup(m_MainPlayerAvatarProperties, OnMainPlayerAvatarPropertiesChanged);

            // force set dirty
            playerComp.ForceSetPropertyDirty("Attack");
            playerComp.ForceSetPropertyDirty("ModelName");

            // A player with no stored Role is shown as a warrior, because that is the default.
            SetMainPlayerRoleText(playerComp.GetValueT<Role>("Role", Role.Role_Warrior));

            playerComp.ConnectProperty("CurrentExp", OnMainPlayerExpChanged);
            // CurrentExp is read straight from the property store and passed as the new value; the
            // handler casts it to uint, so the stored value must be a boxed uint.
            OnMainPlayerExpChanged("CurrentExp", null, playerComp.GetPropertyValue("CurrentExp"));
        }
    }

    /// <summary>
    /// Runs from OnDisable. The check on activeSelf means the texture is detached only when this
    /// object was switched off itself. If only a parent became inactive, activeSelf is still true
    /// and the texture stays attached.
    /// </summary>
    void DetachUIEntity()
    {
        if (!gameObject.activeSelf)
        {
            GameObject obj = EntityManager.Me.GetEntity(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, 1));
            if (obj == null)
            {
                return;
            }

            UITexture roleModelTexture = CoreUtility.findGameObjectComponent<UITexture>(gameObject, "RoleModelTexture");
            UISceneTargetTextureController sceneTexture = obj.GetComponent<UISceneTargetTextureController>();
            // Both the panel texture and the controller must exist; a missing one skips the
            // detach.
            if (roleModelTexture && sceneTexture)
            {
                sceneTexture.DetachUITexture(roleModelTexture);
            }
        }
    }

    /// <summary>
    /// Resets the preview avatar to the identity rotation, undoing any turning done by dragging.
    /// Nothing happens if the entity or its avatar is not there yet.
    /// </summary>
    void ResetCharacterRotate()
    {
        EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, 1));
        if (entityComponent == null)
        {
            return;
        }

        GameObject avatar = entityComponent.GetAvatar();
        if (avatar)
        {
            avatar.transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Turns the preview avatar about its vertical axis by -0.3 degrees for each pixel of
    /// horizontal drag. A drag of 10 to the right gives -3 degrees, and vertical movement is
    /// ignored.
    /// </summary>
    void OnDragOverCharacter(Vector2 delta)
    {
        EntityBaseComponent entityComponent = EntityManager.Me.GetEntityComponent<EntityBaseComponent>(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, 1));
        if (entityComponent == null)
        {
            return;
        }

        GameObject avatar = entityComponent.GetAvatar();
        if (avatar)
        {
            avatar.transform.Rotate(0.0f, delta.x * -0.3f, 0.0f);
        }
    }

    /// <summary>
    /// Writes each changed stat to the label named after it plus "_text"; properties with no
    /// matching label or UILabel are skipped.
    /// </summary>
    void OnMainPlayerPropertiesChanged(ICollection<UtilProperty> properties)
    {
        foreach (UtilProperty utilProp in properties)
        {
            GameObject go = CoreUtility.findGameObject(gameObject, utilProp.PropertyID + "_text");
            if (go)
            {
                UILabel label = go.GetComponent<UILabel>();
                if (label)
                {
                    // These four stats are stored in tenths of a percent: 125 is shown as "12.5%".
                    if ((utilProp.PropertyID == "Crit")
                        || (utilProp.PropertyID == "Vampire")
                        || (utilProp.PropertyID == "Resist")
                        || (utilProp.PropertyID == "Anti"))
                    {
                        label.text = (System.Convert.ToSingle(utilProp.Value) / 10f).ToString("F1") + "%";
                    }
                    else if (utilProp.PropertyID == "Attack")
                    {
                        label.text = utilProp.Value.ToString();
                        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(m_Role_Property, utilProp.PropertyID + "_Level");
                        if (null != sprite)
                        {
                            // The grade is recomputed from the player's live values rather than
                            // from utilProp. The score's integer value indexes ScoreSprites, so
                            // the array order must match the enum's numeric order.
                            sprite.spriteName = ScoreSprites[(int)AttackScore];
                        }
                    }
                    else if (utilProp.PropertyID == "MaxHP")
                    {
                        label.text = utilProp.Value.ToString();
                        UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(m_Role_Property, utilProp.PropertyID + "_Level");
                        if (null != sprite)
                        {
                            sprite.spriteName = ScoreSprites[(int)MaxHPScore];
                        }
                    }
                    else
                    {
                        label.text = utilProp.Value.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grade sprite names indexed by the cast value of a score, lowest to highest.
    /// </summary>
    public string[] ScoreSprites = { "grade_c", "grade_b", "grade_a", "grade_s", "grade_ss" };

    /// <summary>
    /// Grades MaxHP against a reference value from the attribute table for the player's role, sex
    /// and level. Below 1x is C, below 1.5x is B, below 2x is A, below 3x is S, and anything else
    /// is SS. With a reference of 1000, an HP of 1600 gives A. With no player or no table row, the
    /// result is C.
    /// </summary>
    PlayerPropertyScore MaxHPScore
    {
        get
        {
            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != player)
            {
                uint maxHP = player.GetValueT<uint>("MaxHP", 0);
                uint level = player.GetValueT<uint>("Level", 0);
                uint role = (uint)player.GetValueT<Role>("Role", Role.Role_Warrior);
                // When the player has no Sex property, the table lookup uses Sex_Num.
                uint sex = (uint)player.GetValueT<Sex>("Sex", Sex.Sex_Num);
                InitAttributeEntry initAttr = RCD.InitAttributeEntry(role, sex, level);
                if (initAttr != null)
                {
                    if (maxHP < initAttr.MaxHPScore)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_C;
                    }
                    else if (maxHP < initAttr.MaxHPScore * 1.5f)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_B;
                    }
                    else if (maxHP < initAttr.MaxHPScore * 2.0f)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_A;
                    }
                    else if (maxHP < initAttr.MaxHPScore * 3.0f)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_S;
                    }
                    else
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_SS;
                    }
                }
            }
            return PlayerPropertyScore.PlayerPropertyScore_C;
        }
    }

    /// <summary>
    /// Uses the same bands as MaxHPScore against the table's AttackScore. The local named maxHP
    /// holds the Attack value here.
    /// </summary>
    PlayerPropertyScore AttackScore
    {
        get
        {
            MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
            if (null != player)
            {
                uint maxHP = player.GetValueT<uint>("Attack", 0);
                uint level = player.GetValueT<uint>("Level", 0);
                uint role = (uint)player.GetValueT<Role>("Role", Role.Role_Warrior);
                uint sex = (uint)player.GetValueT<Sex>("Sex", Sex.Sex_Num);
                InitAttributeEntry initAttr = RCD.InitAttributeEntry(role, sex, level);
                if (initAttr != null)
                {
                    if (maxHP < initAttr.AttackScore)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_C;
                    }
                    else if (maxHP < initAttr.AttackScore * 1.5f)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_B;
                    }
                    else if (maxHP < initAttr.AttackScore * 2.0f)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_A;
                    }
                    else if (maxHP < initAttr.AttackScore * 3.0f)
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_S;
                    }
                    else
                    {
                        return PlayerPropertyScore.PlayerPropertyScore_SS;
                    }
                }
            }
            return PlayerPropertyScore.PlayerPropertyScore_C;
        }
    }

    /// <summary>
    /// Creates the preview entity on first use and sizes its render target to the panel texture
    /// before attaching it. Then it copies each changed appearance property onto the entity so the
    /// model matches the player.
    /// </summary>
    void OnMainPlayerAvatarPropertiesChanged(ICollection<UtilProperty> properties)
    {
        GameObject ui_entity = EntityManager.Me.GetEntity(EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, 1));
        if (ui_entity == null)
        {
            ui_entity = CreateCharacterPanelUIEntity();
            // A freshly created entity starts facing forward.
            ResetCharacterRotate();
        }

        UITexture roleModelTexture = CoreUtility.findGameObjectComponent<UITexture>(gameObject, "RoleModelTexture");
        if (roleModelTexture)
        {
            UISceneTargetTextureController sceneTexture = ui_entity.GetComponent<UISceneTargetTextureController>();
            if (sceneTexture)
            {
                // The render size comes from the UITexture's current pixel size, overriding the
                // 347x527 set at creation.
                sceneTexture.m_Parameter.TextureWidth = roleModelTexture.width;
                sceneTexture.m_Parameter.TextureHeight = roleModelTexture.height;
                // Passing activeSelf tells the controller whether the panel is currently shown at
                // the moment of attaching.
                sceneTexture.AttachUITexture(roleModelTexture, gameObject.activeSelf);
            }
        }

        EntityBaseComponent entityComponent = ui_entity.GetComponent<EntityBaseComponent>();
        foreach (UtilProperty utilProp in properties)
        {
            // Every property in the batch is applied, including ones that did not change, since
            // the handler gets the group's collection as given.
            entityComponent.SetAddProperty(utilProp.PropertyID, utilProp.Value);
        }
    }

    /// <summary>
    /// Sets the localized role name; roles other than the three listed leave the label as it was.
    /// </summary>
    void SetMainPlayerRoleText(Role role)
    {
        switch (role)
        {
            case Role.Role_Warrior:
                UIControlUtil.SetLabelText(gameObject, "Role_text", Localization.Get("PlayerRole1"));
                break;
            case Role.Role_Rabbi:
                UIControlUtil.SetLabelText(gameObject, "Role_text", Localization.Get("PlayerRole2"));
                break;
            case Role.Role_Shooter:
                UIControlUtil.SetLabelText(gameObject, "Role_text", Localization.Get("PlayerRole3"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the experience bar and its "current/max" label from the table's ExpMax for the
    /// player's role, sex and level. 300 of 1200 gives 0.25 and "300/1200". The label name is built
    /// from propertyID, so callers must pass "CurrentExp".
    /// </summary>
    void OnMainPlayerExpChanged(string propertyID, object oldValue, object newValue)
    {
        EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != player)
        {
            uint level = player.GetValueT<uint>("Level", 0);
            uint role = (uint)player.GetValueT<Role>("Role", Role.Role_Warrior);
            uint sex = (uint)player.GetValueT<Sex>("Sex", Sex.Sex_Num);
            InitAttributeEntry initAttr = RCD.InitAttributeEntry(role, sex, level);
            float expPercent = (float)((uint)newValue) / initAttr.ExpMax;
            UIControlUtil.SetProgressBarPercentAndSprite(gameObject, "Exp_progress", expPercent);
            UIControlUtil.SetLabelText(gameObject, propertyID + "_text", (string)newValue.ToString() + "/" + initAttr.ExpMax.ToString());
        }
    }

    GameObject PropertyChange;
    /// <summary>
    /// Asks the server to sort the player's own bag; the view updates later through the item
    /// manager events the container listens to.
    /// </summary>
    void OnSortPackageClick()
    {
        SortPackageClientCmd cmd = new SortPackageClientCmd();
        cmd.type = (byte)SortPackage.SortPackage_Self;
        Network.Message.SendCommand(ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SORT_PACKAGE_CLIENTCMD_CS, cmd);
    }

    /// <summary>
    /// Shows the stat-change popup only while the model area is visible. It reads fresh stats into
    /// newProperty and compares each stat with the tempRoleProperty snapshot to choose its arrow.
    /// It then plays the popup tween and starts the number animation half a second later.
    /// </summary>
    public void ShowRolePropertyChange()
    {
        if (m_Role_Model.activeSelf)
        {
            EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (null != player)
            {
                newProperty.hp_max = player.GetValueT<uint>("MaxHP", 0);
                newProperty.attack = player.GetValueT<uint>("Attack", 0);
                newProperty.anti = player.GetValueT<ushort>("Anti", 0);
                newProperty.crit = player.GetValueT<ushort>("Crit", 0);
                newProperty.resist = player.GetValueT<ushort>("Resist", 0);
                newProperty.vampire = player.GetValueT<ushort>("Vampire", 0);
            }
            // Attack and life begin at the old snapshot values; OnTimerPropertyChange later cycles
            // them and then shows the new values. The four percentage stats show their new values
            // at once.
            CoreUtility.findGameObject(PropertyChange, "AttackChange_text").GetComponent<UILabel>().text = tempRoleProperty.attack.ToString();
            CoreUtility.findGameObject(PropertyChange, "LifeChange_text").GetComponent<UILabel>().text = tempRoleProperty.hp_max.ToString();
            CoreUtility.findGameObject(PropertyChange, "AntiChange_text").GetComponent<UILabel>().text = (newProperty.anti / 10f).ToString("F1") + "%";
            CoreUtility.findGameObject(PropertyChange, "VampireChange_text").GetComponent<UILabel>().text = (newProperty.vampire / 10f).ToString("F1") + "%";
            CoreUtility.findGameObject(PropertyChange, "ResistChange_text").GetComponent<UILabel>().text = (newProperty.resist / 10f).ToString("F1") + "%"; ;
            CoreUtility.findGameObject(PropertyChange, "CritChange_text").GetComponent<UILabel>().text = (newProperty.crit / 10f).ToString("F1") + "%";

            // Higher gives an up arrow, lower gives a down arrow, and an empty sprite name hides
            // the arrow when the value did not change. Attack and life use the 02 arrow set; the
            // percentage stats use 01.
            if (tempRoleProperty.attack != newProperty.attack)
                CoreUtility.findGameObject(PropertyChange, "AttackUpOrDown").GetComponent<UISprite>().spriteName = tempRoleProperty.attack < newProperty.attack ? "arrows_up_02" : "arrows_down_02";
            else
                CoreUtility.findGameObject(PropertyChange, "AttackUpOrDown").GetComponent<UISprite>().spriteName = "";
            if (tempRoleProperty.hp_max != newProperty.hp_max)
                CoreUtility.findGameObject(PropertyChange, "LifeUpOrDown").GetComponent<UISprite>().spriteName = tempRoleProperty.hp_max < newProperty.hp_max ? "arrows_up_02" : "arrows_down_02";
            else
                CoreUtility.findGameObject(PropertyChange, "LifeUpOrDown").GetComponent<UISprite>().spriteName = "";

            if (tempRoleProperty.crit != newProperty.crit)
                CoreUtility.findGameObject(PropertyChange, "CritUpOrDown").GetComponent<UISprite>().spriteName = tempRoleProperty.crit < newProperty.crit ? "arrows_up_01" : "arrows_down_01";
            else
                CoreUtility.findGameObject(PropertyChange, "CritUpOrDown").GetComponent<UISprite>().spriteName = "";
            if (tempRoleProperty.vampire != newProperty.vampire)
                CoreUtility.findGameObject(PropertyChange, "VampireUpOrDown").GetComponent<UISprite>().spriteName = tempRoleProperty.vampire < newProperty.vampire ? "arrows_up_01" : "arrows_down_01";
            else
                CoreUtility.findGameObject(PropertyChange, "VampireUpOrDown").GetComponent<UISprite>().spriteName = "";

            if (tempRoleProperty.resist != newProperty.resist)
                CoreUtility.findGameObject(PropertyChange, "ResistUpOrDown").GetComponent<UISprite>().spriteName = tempRoleProperty.resist < newProperty.resist ? "arrows_up_01" : "arrows_down_01";
            else
                CoreUtility.findGameObject(PropertyChange, "ResistUpOrDown").GetComponent<UISprite>().spriteName = "";
            if (tempRoleProperty.anti != newProperty.anti)
                CoreUtility.findGameObject(PropertyChange, "AntiUpOrDown").GetComponent<UISprite>().spriteName = tempRoleProperty.anti < newProperty.anti ? "arrows_up_01" : "arrows_down_01";
            else
                CoreUtility.findGameObject(PropertyChange, "AntiUpOrDown").GetComponent<UISprite>().spriteName = "";

            PropertyChange.GetComponent<UIPlayTween>().Play(true);
            // A one-shot delay of 0.5 seconds lets the tween start before the numbers begin to
            // change.
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(0.5f, PropertyChanging);
        }
    }

    /// <summary>
    /// Seconds left in the number animation; each timer tick takes away 0.05.
    /// </summary>
    float changeTime = 0.0f;
    void PropertyChanging()
    {
        changeTime = 1.0f;
        UtilGlobalTimer._RemoveTimer(OnTimerPropertyChange);
        // The timer is removed before it is added, so a new change during a running animation
        // restarts the countdown instead of adding a second tick.
        UtilGlobalTimer._AddTimer(0.05f, OnTimerPropertyChange, false);
    }

    /// <summary>
    /// Saves the current stats as the new baseline for arrow comparisons and refreshes the Attack
    /// and MaxHP grade sprites inside the popup.
    /// </summary>
    void ResetChangeAttackHpMaxData()
    {
        EntityBaseComponent player = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        if (null != player)
        {
            tempRoleProperty.hp_max = player.GetValueT<uint>("MaxHP", 0);
            tempRoleProperty.attack = player.GetValueT<uint>("Attack", 0);
            tempRoleProperty.anti = player.GetValueT<ushort>("Anti", 0);
            tempRoleProperty.crit = player.GetValueT<ushort>("Crit", 0);
            tempRoleProperty.resist = player.GetValueT<ushort>("Resist", 0);
            tempRoleProperty.vampire = player.GetValueT<ushort>("Vampire", 0);
        }

        CoreUtility.findGameObject(PropertyChange, "Attack_Level").GetComponent<UISprite>().spriteName = ScoreSprites[(int)AttackScore];
        CoreUtility.findGameObject(PropertyChange, "MaxHP_Level").GetComponent<UISprite>().spriteName = ScoreSprites[(int)MaxHPScore];
    }

    /// <summary>
    /// Repeats every 0.05 seconds until the one-second budget is used up, about twenty ticks. Each
    /// tick shows random numbers with the same digit count as the new attack and HP. The last tick
    /// shows the real values and takes a new baseline, so the next change compares against them.
    /// </summary>
    void OnTimerPropertyChange()
    {
        changeTime -= 0.05f;
        if (changeTime <= 0)
        {
            UtilGlobalTimer._RemoveTimer(OnTimerPropertyChange);
            CoreUtility.findGameObject(PropertyChange, "AttackChange_text").GetComponent<UILabel>().text = newProperty.attack.ToString();
            CoreUtility.findGameObject(PropertyChange, "LifeChange_text").GetComponent<UILabel>().text = newProperty.hp_max.ToString();
            ResetChangeAttackHpMaxData();
        }
        else
        {
            // The digit count sets the range. An attack of 345 has 3 digits, so lowRange is 100
            // and highRange is 999. Unity's integer Random.Range excludes its upper bound, so
            // values run from 100 to 998.
            int digits = newProperty.attack.ToString().Length;
            int lowRange = 1;
            int highRange = 0;
            for (int i = 0; i < digits - 1; i ++)
            {
                lowRange = lowRange * 10;
            }
            highRange = lowRange * 10 - 1;
            int newAttack = UnityEngine.Random.Range(lowRange, highRange);
            digits = newProperty.hp_max.ToString().Length;
            lowRange = 1;
            highRange = 0;
            for (int i = 0; i < digits - 1; i++)
            {
                lowRange = lowRange * 10;
            }
            highRange = lowRange * 10 - 1;
            int newhp_max = UnityEngine.Random.Range(lowRange, highRange);

            CoreUtility.findGameObject(PropertyChange, "AttackChange_text").GetComponent<UILabel>().text = newAttack.ToString();
            CoreUtility.findGameObject(PropertyChange, "LifeChange_text").GetComponent<UILabel>().text = newhp_max.ToString();
        }
    }

    private void InitItemContainer()
    {
        // Sets up the bag list. It holds at most 40 items and admits only the Common package
        // subtype. It sorts new items first, then by general type, subtype and the three
        // attributes, in the order each list is filled.
        GameObject packageContainer = CoreUtility.findGameObjectX(gameObject, "ItemPackageContainer.PackageBag.PackageBagContent");
        if (null != packageContainer)
        {
            m_ItemPackageContainer = packageContainer.AddComponent<UIItemPackageContainerPackage>();
            m_ItemPackageContainer.ItemCollected += OnItemPackageCollected;
            m_ItemPackageContainer.MaxItemCount = 40;

            UIItemPackageFilter filter = packageContainer.AddComponent<UIItemPackageFilter>();
            filter.IncludePackageSubType.Add(PackageSubType.PackageSubType_Common);
            m_ItemPackageContainer.ExternalFilter.Add(filter);

            UIItemPackageSortorBase sortor = packageContainer.AddComponent<UIItemPackageSortorBase>();
            m_ItemPackageContainer.DefaultSortor = sortor;
            sortor.NewItemFront = true;
            sortor.OrderByItemBaseId = false;
            sortor.PackageSubTypePriority.Add(PackageSubType.PackageSubType_Common);

            sortor.ItemGeneralTypePriority.Add(ItemGeneralType.ItemGeneType_Weapon);
            sortor.ItemGeneralTypePriority.Add(ItemGeneralType.ItemGeneType_Equip);
            sortor.ItemGeneralTypePriority.Add(ItemGeneralType.ItemGeneType_UnConsumable);
            sortor.ItemGeneralTypePriority.Add(ItemGeneralType.ItemGeneType_Consumable);

            sortor.ItemSubTypePriority.Add(ItemSubType.ItemSubType_Clothes);
            sortor.ItemSubTypePriority.Add(ItemSubType.ItemSubType_Ornament);

            sortor.ItemAttributePriority.Add(new ItemAttributeSortor() { Property = "Quality" });
            sortor.ItemAttributePriority.Add(new ItemAttributeSortor() { Property = "StrengLevel" });
            sortor.ItemAttributePriority.Add(new ItemAttributeSortor() { Property = "Level" });

            GameObject item_grid_template = CoreUtility.findGameObjectX(gameObject, "ItemPackageContainer.PackageBag.template_PackageBagGrid");
            // The template is hidden so that only its copies appear in the grid.
            item_grid_template.SetActive(false);
            m_ItemPackageContainer.SetItemGridTemplate<UIItemGrid>(item_grid_template);

            // container retrieve
            m_ItemPackageContainer.ListenItemManagerEvent.AddRange(
                new[] { 
                    ItemManagerEvent.ItemAdd,
                    ItemManagerEvent.ItemRemoved,
                    ItemManagerEvent.CleanItem,
                    ItemManagerEvent.MovingItem,
                    ItemManagerEvent.MovedItem,
                    ItemManagerEvent.UpdateItem
                }
            );
            m_ItemPackageContainer.GridClicked += OnPackageGridClick;
            // Called after ListenItemManagerEvent is filled, so the container listens for every
            // event listed above.
            m_ItemPackageContainer.ListenItemManagerEvents();
        }

        // Equipment slots use fixed positions: each of the six grids is tied to one EquipPostion
        // value. They listen to the same item events as the bag, and clicks on them open the
        // right-side tooltip.
        GameObject packageBag = CoreUtility.findGameObject(m_Role_Model, "Equip_Bag");
        if (null != packageBag)
        {
            // fixed pos item containers
            UIItemPackageFixedPosition fixedPosPackage = packageBag.AddComponent<UIItemPackageFixedPosition>();
            fixedPosPackage.m_BagType = BagType.BagType_EquipBag;
            fixedPosPackage.UniformPackageSubType = PackageSubType.PackageSubType_Equip;
            fixedPosPackage.ListenItemManagerEvent.AddRange(
                new[] { 
                    ItemManagerEvent.ItemAdd,
                    ItemManagerEvent.ItemRemoved,
                    ItemManagerEvent.CleanItem,
                    ItemManagerEvent.MovingItem,
                    ItemManagerEvent.MovedItem,
                    ItemManagerEvent.UpdateItem
                }
            );
            fixedPosPackage.ListenItemManagerEvents();

            // The found objects get a UIEquipItemGrid added here, and CopyFromAgent then runs on
            // each new grid.
            UIEquipItemGrid weaponGrid = CoreUtility.findGameObjectX(packageBag, "WeaponGrid.PackageBagGrid").AddComponent<UIEquipItemGrid>();
            if (weaponGrid)
            {
                weaponGrid.CopyFromAgent();
            }
            UIEquipItemGrid clothsGrid = CoreUtility.findGameObjectX(packageBag, "ClothsGrid.PackageBagGrid").AddComponent<UIEquipItemGrid>();
            if (clothsGrid)
            {
                clothsGrid.CopyFromAgent();
            }
            UIEquipItemGrid ornamentGrid = CoreUtility.findGameObjectX(packageBag, "OrnamentGrid.PackageBagGrid").AddComponent<UIEquipItemGrid>();
            if (ornamentGrid)
            {
                ornamentGrid.CopyFromAgent();
            }
            UIEquipItemGrid ringGrid = CoreUtility.findGameObjectX(packageBag, "RingGrid.PackageBagGrid").AddComponent<UIEquipItemGrid>();
            if (ringGrid)
            {
                ringGrid.CopyFromAgent();
            }
            UIEquipItemGrid cuffGrid = CoreUtility.findGameObjectX(packageBag, "CuffGrid.PackageBagGrid").AddComponent<UIEquipItemGrid>();
            if (cuffGrid)
            {
                cuffGrid.CopyFromAgent();
            }
            UIEquipItemGrid beltGrid = CoreUtility.findGameObjectX(packageBag, "BeltGrid.PackageBagGrid").AddComponent<UIEquipItemGrid>();
            if (beltGrid)
            {
                beltGrid.CopyFromAgent();
            }

            fixedPosPackage.GridItems.Add(new FxiedPositionItemGrid() { Grid = weaponGrid, Position = (int)EquipPostion.EquipPostion_MainWeapon });
            fixedPosPackage.GridItems.Add(new FxiedPositionItemGrid() { Grid = clothsGrid, Position = (int)EquipPostion.EquipPostion_Clothes });
            fixedPosPackage.GridItems.Add(new FxiedPositionItemGrid() { Grid = ornamentGrid, Position = (int)EquipPostion.EquipPostion_Ornament });
            fixedPosPackage.GridItems.Add(new FxiedPositionItemGrid() { Grid = ringGrid, Position = (int)EquipPostion.EquipPosition_Ring });
            fixedPosPackage.GridItems.Add(new FxiedPositionItemGrid() { Grid = cuffGrid, Position = (int)EquipPostion.EquipPosition_Cuff });
            fixedPosPackage.GridItems.Add(new FxiedPositionItemGrid() { Grid = beltGrid, Position = (int)EquipPostion.EquipPosition_Belt });
            fixedPosPackage.GridClicked += OnEquipGridClick;
        }
    }

    /// <summary>
    /// A click on a locked grid offers to buy more bag space. The cost is based on which row is
    /// being opened, and it is checked against real money only when the player confirms. A click on
    /// an open grid shows the item tooltip on the left.
    /// </summary>
    void OnPackageGridClick(UIItemGrid grid)
    {
        if (!grid.IsGridOpen)
        {
            string ExpandTips = Localization.Get("Package_ExpandTips");
            Some some = RCD.Some();
            uint costNum = 0;
            if (some != null)
            {
                uint openedNum = TSingleton<ItemManager>.Me.PackageGridInfo.OpenedGridNum;
                MainPlayerBaseComponent PlayerComp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
                if (null != PlayerComp)
                {
                    uint playerVipLevel = PlayerComp.GetValueT<uint>("VipLevel", 0);
                    VIP vipCfg = RCD.Vip(playerVipLevel);
                    if (vipCfg != null)
                    {
                        // Grids granted by the player's VIP level are taken out before the paid
                        // row is worked out.
                        openedNum = openedNum - vipCfg.PackNum;
                    }
                }
                // Rounds the extra grids up to whole rows and adds one for the next row. With 40
                // opened, 30 initial and 5 per row, (10 + 4) / 5 + 1 = 3.
                long curOpedRow = (openedNum - item_define.InitPackageNum + item_define.OneRowNum - 1) / item_define.OneRowNum + 1;
                costNum = some.OpenCost((uint)curOpedRow);
                // A cost of 0 ends the click with no message box.
                if (costNum == 0)
                {
                    return;
                }
                ExpandTips = string.Format(ExpandTips, costNum);
            }
            PanelBase.ShowMessageBox("", ExpandTips, () =>
            {
                // Real money is checked when the player confirms, not when the box opens. If there
                // is not enough, a system chat line is posted and no request is sent.
                if (costNum > TSingleton<ItemManager>.Me.GetMoney(MoneyKind.MoneyKind_Real))
                {
                    TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Wish_RealMoneyNotEnough"));
                    return;
                }
                RequestBuySomePackagesClientCmd cmd = new RequestBuySomePackagesClientCmd();
                Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_BUY_SOME_PACKAGES_CLIENTCMD_C, cmd);
            }, null);
        }
        else
        {
            if(ToolTipPanel.Me != null)
            {
                ToolTipPanel.Me.ShowItemTipsPanel(grid.GridItemData, NeedTipsSourceType.NeedTipsSourceType_CharacterPackage, ItemToolTipsLayout.Left);
            }
        }
    }

    void OnEquipGridClick(UIItemGrid grid)
    {
        if (ToolTipPanel.Me != null)
        {
            ToolTipPanel.Me.ShowItemTipsPanel(grid.GridItemData, NeedTipsSourceType.NeedTipsSourceType_CharacterEquip, ItemToolTipsLayout.Right);
        }
    }

    /// <summary>
    /// Sends the opened and maximum grid counts to the container; the event argument is ignored, so
    /// Awake and OnEnable pass null.
    /// </summary>
    void RefreshPackageGrid(object arg)
    {
        PackageGridInfo packageGridInfo = TSingleton<ItemManager>.Me.PackageGridInfo;
        m_ItemPackageContainer.ExpandPackage(packageGridInfo.OpenedGridNum, packageGridInfo.MaxPackageNum);
    }

    /// <summary>
    /// Runs after the container gathers its items. It updates the "used/opened" count label and
    /// marks each grid with the player's role and level so items the player cannot use are flagged.
    /// </summary>
    internal void OnItemPackageCollected(UIItemPackageContainerBase container)
    {
        UILabel itemCount = CoreUtility.findGameObject(m_Role_Package, "UseNumber").GetComponent<UILabel>();
        string str1 = m_ItemPackageContainer.SortedItemCount.ToString();
        string str2 = "/";
        ushort gridCount = TSingleton<ItemManager>.Me.PackageGridInfo.OpenedGridNum;
        itemCount.text = str1 + str2 + gridCount.ToString();

        UIItemGrid[] grids = m_ItemPackageContainer.gameObject.GetComponentsInChildren<UIItemGrid>();
        MainPlayerBaseComponent playerComp = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null != playerComp)
        {
            Role role = playerComp.GetValueT<Role>("Role", Role.Role_Warrior);
            uint level = playerComp.GetValueT<uint>("Level", 0);
            // GetComponentsInChildren includes grids that are already built, so each one is
            // limited again on every collect.
            for (int i = 0, icnt = grids.Length; i < icnt; ++i)
            {
                grids[i].SetLimit(true, role, level);
            }
        }
    }

    /// <summary>
    /// Sells the white-quality items on the current bag page in one request. If there are none, it
    /// shows a broadcast notice and sends nothing.
    /// </summary>
    void OnSellWhiteEquip()
    {
        List<uint> whiteItems = m_ItemPackageContainer.CurPageWhiteItem();
        if (whiteItems.Count == 0)
        {
            if (BroadcastPanel.Me != null)
            {
                BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + Localization.Get("HaveNOWhiteItem"));
            }
        }
        if (whiteItems.Count > 0)
        {
            RequestSellSomeItemClientCmd cmd = new RequestSellSomeItemClientCmd();
            cmd.num = (byte)(whiteItems.Count);
            cmd.item_thisid = whiteItems.ToArray();
            Network.Message.SendCommand(ClientCmdFirstNumber.SHOP_CLIENTCMD, shop_command.REQUEST_SELL_SOME_ITEM_CLIENTCMD_C, cmd);
        }
    }
}
