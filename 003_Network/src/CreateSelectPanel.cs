/*
 * Runs the login-time character select and create screen. It lists the server's characters, shows
 * a 3D preview entity at a scene birth point, and sends select, delete, name-check, create and
 * random-name commands to the server. Creating a character takes two round trips:
 * OnCreateCharEnterBtn checks the typed name and sends a name check, then CheckNameRetrun sends
 * the create command using the bytes kept in m_createCharName. When ShowPanel runs and a listed
 * name equals those bytes, it selects that character and enters the game without showing the
 * panel. m_createmodelid tracks the one preview entity, so each new preview destroys the previous
 * one. Role switching on the create view cycles one index across parallel static arrays and swaps
 * role UI groups with tween animations.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Linq;

/// <summary>
/// The constructor stores the instance in Me, and other panels and handlers reach it through that
/// field.
/// </summary>
public class CreateSelectPanel : PanelBase
{
    /// <summary>
    /// Assigned in the constructor, so it points at the most recently constructed panel.
    /// </summary>
    public static CreateSelectPanel Me = null;

    /// <summary>
    /// The same scale is applied to both kinds of preview model and to the login ground effect.
    /// </summary>
    public const float ConstModelScale = 1.8f;//模型显示大小

    public const string LoginPlayerEffectName = "renwu_jiaodi_guangquan";
    /// <summary>
    /// These are tweenGroup ids: tweens in group 4 animate a role group in and tweens in group 5
    /// animate it out. The animation helpers pick tweens by these values.
    /// </summary>
    const int APPEAR_GROUP = 4, DISAPPEAR_GROUP = 5;
    /// <summary>
    /// RoleArray and SexArray are read at the same index m_CreateRoleIndex. Index 0 gives a male
    /// Role_Warrior and index 1 a female Role_Rabbi, so the role also fixes the sex sent to the
    /// server.
    /// </summary>
    static Role[] RoleArray = new Role[] { Role.Role_Warrior, Role.Role_Rabbi };
    static Sex[]  SexArray = new Sex[] { Sex.Sex_Male, Sex.Sex_Female };

    // Create Controller
    public int m_CreateRoleIndex = 0;
    /// <summary>
    /// This is a 1-based position in m_SelectPlayerList, and 0 means no character is chosen. Every
    /// list access subtracts 1, so slot 1 reads element 0.
    /// </summary>
    public byte m_selectCharIndex = 0;
    public byte m_createCharCountry = 21;
    /// <summary>
    /// Holds the UTF-8 bytes of the last name sent for checking. OnCreateCharEnterBtn replaces it
    /// with an array sized to the name, so after the first check it is no longer 32 bytes long.
    /// CheckNameRetrun and CheckNameInList read it, and ShowPanel clears it.
    /// </summary>
    public byte[] m_createCharName = new byte[32];
    /// <summary>
    /// Entity id of the preview model now in the scene, with 0 meaning none. Before spawning a
    /// preview, every method destroys the entity with this id.
    /// </summary>
    private ulong m_createmodelid = 0;//选人时的模型ID

    /// <summary>
    /// Filled from JSON by LoadCreatePanelRoleModelData and searched by ReadCreatePlayModel. It
    /// stays empty if the load fails.
    /// </summary>
    public List<RoleModelData> CreatePanelRoleModelData = new List<RoleModelData>();

    private Dictionary<int , string> m_playerEntity = new Dictionary<int, string>();

    /// <summary>
    /// ReadCreatePlayModel sets this and never resets it. After a failed lookup it still holds the
    /// earlier match, or null if there was none.
    /// </summary>
    public RoleModelData m_roldemodel = null;

    private GameObject SelectCharactorUI;
    private GameObject CreateCharactorUI;
    private GameObject DelCharactorUI;
    /// <summary>
    /// The last name supplied by the server through ShowRanderName. Sex2Name compares the input
    /// against it, so a name the user typed survives a role switch but a generated one is replaced.
    /// </summary>
    private string curName = "";

    private UIInput  m_CodeInput;
    /// <summary>
    /// Current delete-confirmation code. It is regenerated each time the delete dialog opens.
    /// </summary>
    private string curCheckCode = "";

    /// <summary>
    /// Indexed by m_CreateRoleIndex, so its order must match RoleArray.
    /// </summary>
    static string[] RoleUIGroup = new string[2]{"CC_1_Group", "CC_2_Group", };
    /// <summary>
    /// Indexed by a character's sex value minus 1, not by role.
    /// </summary>
    static string[] SpriteHead0 = new string[2]{"head_warrior_03", "head_mage_03", };
    UILocalize m_DescTitle;
    UILocalize m_DescText;

    /// <summary>
    /// Read from the record in OnPanelAttach. If the record is missing it stays 0, and it is passed
    /// to create previews as MainWeaponQualityLevel.
    /// </summary>
    private uint m_MinQualityLevel = 0;//最低品质时装级别

    /// <summary>
    /// The model table starts loading at construction, before any create view asks for it. The
    /// record-loaded event lets the create view redraw once static data arrives.
    /// </summary>
    public CreateSelectPanel()
    {
        Me = this;

        UtilGlobalEvent._RegisterEvent((GlobalEvent)(GlobalEvent.OnStatic_Record_DataLoaded), OnStatic_Record_DataLoaded);
        BackgroundWorker.Me.StartCoroutine(LoadCreatePanelRoleModelData());
    }

    public override LayoutClass LayoutClass { get { return LayoutClass.Login; } }

    /// <summary>
    /// Looks up child UI objects by name. m_DescText is searched under the m_DescTitle object, so
    /// the text label must sit beneath the title in the hierarchy.
    /// </summary>
    protected override void OnPanelAttach()
    {
        IsNeedShowPlayerCurrency = false;
        IsNeedShowPanelEffect = false;
        base.OnPanelAttach();
        SelectCharactorUI = CoreUtility.findGameObject(gameObject, "SelectCharactorUI");
        CreateCharactorUI = CoreUtility.findGameObject(gameObject, "CreateCharactorUI");
        m_DescTitle = CoreUtility.findGameObjectComponent<UILocalize>(CreateCharactorUI, "DescTitle");
        m_DescText = CoreUtility.findGameObjectComponent<UILocalize>(m_DescTitle.gameObject, "DescText");
        UIInput inputCreateName = CoreUtility.findGameObjectComponent<UIInput>(gameObject, "CC_NameInput");
        inputCreateName.onChange.Add(new EventDelegate(PlayerNameChange));

        DelCharactorUI = CoreUtility.findGameObject(gameObject, "DeleteCharactorUI");

        m_CharBoxClidder = CoreUtility.findGameObjectComponentX<BoxCollider>(gameObject, "CreateCharactorUI.CC_Group");
        m_CodeInput = CoreUtility.findGameObjectComponent<UIInput>(DelCharactorUI, "CC_NameInput");

        // With no record, m_MinQualityLevel keeps its default of 0.
        Some record = RCD.Some();
        if (null != record)
        {
            m_MinQualityLevel = record.MinQualityLevel;
        }
    }

    public void PlayerNameChange()
    {
    }

    /// <summary>
    /// Closes the waiting and login panels and requests the ground effect at the birth point.
    /// OnDisable later destroys that effect.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        WaitingPanel.Me.ClosePanel();
        LoginPanel.Me.ClosePanel();

        LoadLoginPlayerEffect();
    }

    /// <summary>
    /// Destroys every entity, including the preview. m_OldCharacterObj is cleared, so the next
    /// create view shows its role group at once instead of tweening from a stale one.
    /// </summary>
    public override void OnDisable()
    {
        EntityManager.Me.DestroyAllEntity(false);
        m_OldCharacterObj = null;

        if(null != m_LoginEffectObj)
        {
            GameObject.DestroyImmediate(m_LoginEffectObj);
            m_LoginEffectObj = null;
        }

        base.OnDisable();
    }

    /// <summary>
    /// When a character is chosen, this removes the preview, hands the chosen data to LoginHandler
    /// and sends the select command with its charid. The click sound plays whether or not anything
    /// was selected, and an empty name is passed if the sound record is missing.
    /// </summary>
    private void OnSelCharEnterBtn()
    {
        if (m_selectCharIndex != 0)
        {

            if (m_createmodelid != 0)
            {
                EntityManager.Me.DestroyEntityNoCache(m_createmodelid);
            }

            //保存当前使用的角色信息
            PlayerSelectClientCmd cmd = new PlayerSelectClientCmd();
            int index = m_selectCharIndex - 1;
            cmd.charid = TSingleton<LoginSystem>.Me.m_SelectPlayerList[index].charid;
            LoginHandler.Me.SetLoginPlayerData(TSingleton<LoginSystem>.Me.m_SelectPlayerList[index]);
            Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.PLAYER_SELECT_CLIENTCMD_C, cmd);
        }

        SoundClipEntry soundItem = RCD.SoundClipEntry(9);
        string soundName = (null == soundItem) ? "" : soundItem.Name;
        SoundUtil.PlaySound(soundName);
    }

    /// <summary>
    /// A fresh four-digit code is generated each time the dialog opens. With a selection, the
    /// dialog is filled with the character's name, level and sex-based head icon, and the code
    /// input is cleared.
    /// </summary>
    private void DeletePlayer(GameObject obj)
    {
        GenerateOneCodeString();
        if (m_selectCharIndex != 0)
        {
            GameObject delCharObj = CoreUtility.findGameObject(DelCharactorUI, "DelChar_Char");
            CoreUtility.findGameObject(delCharObj, "CheckCode").GetComponent<UILabel>().text = curCheckCode;
            if (delCharObj)
            {
                SelectPlayerData selectedData = TSingleton<LoginSystem>.Me.m_SelectPlayerList[m_selectCharIndex - 1];
                if (selectedData != null)
                {
                    CoreUtility.findGameObject(delCharObj, "Char_name").GetComponent<UILabel>().text = Utf8Util.String(selectedData.name);
                    CoreUtility.findGameObject(delCharObj, "Level").GetComponent<UILabel>().text = "Lv" + selectedData.level;
                    CoreUtility.findGameObject(delCharObj, "Icon").GetComponent<UISprite>().spriteName = CreateSelectPanel.SpriteHead0[selectedData.sex - 1];
                }
            }

            DelCharactorUI.SetActive(true);
            m_CodeInput.value = "";
        }
    }

    /// <summary>
    /// On a wrong code, a chat message is shown and the dialog stays open for another try. Only a
    /// matching code goes on to send the delete.
    /// </summary>
    private void DeletePlayerConfirm()
    {
        if (!CheckCodeInput())
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Guild_VarifyError"));
            return;
        }

        SelectPlayerData selectedData = TSingleton<LoginSystem>.Me.m_SelectPlayerList[m_selectCharIndex - 1];
        ulong entityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, selectedData.charid);

		_DeleteSelectPlayer();
    }

	/// <summary>
	/// Sends the delete request for the selected charid and hides the dialog without waiting for a
	/// reply. The local list is not changed here.
	/// </summary>
	void _DeleteSelectPlayer()
    {
        DeleteSelectClientCmd cmd = new DeleteSelectClientCmd();
        cmd.charid = TSingleton<LoginSystem>.Me.m_SelectPlayerList[m_selectCharIndex - 1].charid;
        Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.DELETE_SELECT_CLIENTCMD_C, cmd);
        DelCharactorUI.SetActive(false);
    }

    private void DeletePlayerCancel()
    {
        DelCharactorUI.SetActive(false);
    }

    /// <summary>
    /// 随机生成删除校验码
    /// </summary>
    private void GenerateOneCodeString()
    {
        // Random.Range with int arguments excludes the maximum, so the code is always 1000 to 9999
        // and always four digits.
        int randomNum = UnityEngine.Random.Range(1000, 10000);
        curCheckCode = randomNum.ToString();
    }

    private bool CheckCodeInput()
    {
        // The typed text must equal the code exactly. Leading or trailing spaces make the check
        // fail.
        if (m_CodeInput.value.CompareTo(curCheckCode) != 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The name is rejected if it is empty, shorter than two UTF-16 characters, or changed by the
    /// chat filter. A name that passes is sent to the server for checking, and the create command
    /// waits for CheckNameRetrun.
    /// </summary>
    private void OnCreateCharEnterBtn(GameObject obj)
    {
        GameObject createName = CoreUtility.findGameObject(gameObject, "CC_NameInput");
        UIInput ipt = createName.GetComponent<UIInput>();

        if (ipt.value == "")
        {
            SetErrorTip(Localization.Get("CreatePlayerNameEmpty"));
            return;
        }

        // Length counts characters, not bytes. "a" fails, while two CJK characters pass even
        // though they take 6 UTF-8 bytes.
        if (ipt.value.Length < 2)
        {
            SetErrorTip(Localization.Get("CreatePlayerNameLength"));
            return;
        }

        string strFiltered = TSingleton<ChatManager>.Me.ChatFilter(ipt.value);
        if (strFiltered != ipt.value)
        {
            TSingleton<ChatManager>.Me.AddSystemChannelMessage("[C9AC80]" + Localization.Get("Mail_IllegalCharacter"));
            return;
        }

        CheckNameSelectClientCmd cmd = new CheckNameSelectClientCmd();

        // For a name of three CJK characters this gives a 9-byte array. That array is copied into
        // the request and kept for CheckNameRetrun.
        m_createCharName = System.Text.Encoding.UTF8.GetBytes(ipt.value.ToCharArray());
        Array.Copy(m_createCharName, cmd.name, m_createCharName.Length);

        cmd.err_code = 0;

        Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.CHECKNAME_SELECT_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// The slot's IntValue is its 1-based position. A slot past the end of the list opens the
    /// create view. For example, with two characters, slot 3 (3 &gt; 2) goes to create, while slot
    /// 2 selects the second character.
    /// </summary>
    private void OnSelectCharChanged(GameObject selectChara)
    {
        NGUIX_UIUserData uiData = selectChara.GetComponent<NGUIX_UIUserData>();
        if (null == uiData || uiData.IntValue <= 0)
        {
            return;
        }

        if (TSingleton<LoginSystem>.Me.m_SelectPlayerList == null
            || TSingleton<LoginSystem>.Me.m_SelectPlayerList.Count < uiData.IntValue)
        {
            PreloadCreateEntityResource();
            m_OldCharacterObj = null;
            CreateCharactorUI.SetActive(true);
            SelectCharactorUI.SetActive(false);
            DelCharactorUI.SetActive(false);
            UIInput createName = CoreUtility.findGameObjectComponent<UIInput>(gameObject, "CC_NameInput");
            createName.value = "";

            // The index is set one below the target because CreateSwitchRole adds 1 modulo 2
            // before showing. If m_LeastRole is Role_Rabbi, the index becomes 1, then 0, and
            // CreateSwitchRole moves it to 1, the Rabbi entry.
            m_CreateRoleIndex = RoleToRoleArrayIndex(TSingleton<LoginSystem>.Me.m_LeastRole) - 1;
            CreateSwitchRole();
        }
        else
        {
            m_selectCharIndex = (byte)uiData.IntValue;
            ShowPlayerDate(m_selectCharIndex);
        }
    }

    /// <summary>
    /// Writes the level and name label for the selected slot, then spawns that character's preview.
    /// </summary>
    private void ShowPlayerDate(byte selectindex)
    {
        SelectPlayerData selectedData = TSingleton<LoginSystem>.Me.m_SelectPlayerList[selectindex - 1];

        GameObject char_Name = CoreUtility.findGameObject(SelectCharactorUI, "Selected_Name");
        char_Name.GetComponent<UILabel>().text = "LV." + selectedData.level + " " + Utf8Util.String(selectedData.name);

        ShowPlayerLook(selectedData);
    }

    /// <summary>
    /// Loads only when the list is empty, so running it again after a success does nothing. On a
    /// download or parse error, the error is logged and the list stays as it was.
    /// </summary>
    IEnumerator LoadCreatePanelRoleModelData()
    {
        if (CreatePanelRoleModelData.Count <= 0)
        {
            string path = ResManager.WWW_Path("data/createrolemodel.json");
            WWW www = new WWW(path);
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(www.error);

            }
            else
            {
                string error = RecordJson.ReadFromJsonMem0(www.bytes, CreatePanelRoleModelData);
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.LogError(error);
                }
            }
        }
    }

    /// <summary>
    /// Takes the first entry whose role_id and sex_id both match. Later duplicates are ignored.
    /// </summary>
    private void ReadCreatePlayModel(int role_index, int sex_index)
    {
        foreach (var item in CreatePanelRoleModelData)
        {
            if(item.role_id == role_index && item.sex_id == sex_index)
            {
                m_roldemodel = item;
                break;
            }
        }
    }

    /// <summary>
    /// Spawns the preview for a role and sex not yet created. Its look comes from the model table,
    /// and all characters share the minimum weapon quality.
    /// </summary>
    private void ShowCreatePlayModel(uint index,uint sexidex)
    {
        if (m_createmodelid != 0)
        {
            EntityManager.Me.DestroyEntityNoCache(m_createmodelid);
        }

        // The entity index packs role and sex into one number. Role value 3 with sex value 2 gives
        // 32, so each pair gets its own id while the sex value stays below 10.
        uint entityIndex = index * 10 + sexidex;
        m_createmodelid = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, entityIndex);

        //主角模型队列
        GameObject testObjUI = new GameObject("CreatePlayer");
        EntityCreator.CreateViewEntity(testObjUI, m_createmodelid, false, "Entity");
        EntityBaseComponent entityView = testObjUI.GetComponent<EntityBaseComponent>();
        testObjUI.transform.parent = Util.PlayerRoot.transform;

        // Same pre-init then init order as in ShowPlayerLook.
        EntityUtil.PreInitEntity(testObjUI);
        EntityUtil.InitEntity(testObjUI);


        entityView.SetValueT<PlayerWeaponState>("WeaponState", PlayerWeaponState.LoginState);


        GameObject birthpoint = GameObject.Find("LoginBirthPoint");
        // The handler is registered before the appearance values below are set, so it is in place
        // when the avatar attaches and triggers the login spell.
        entityView.RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
        // Without a LoginBirthPoint in the scene, the model keeps its default position, rotation
        // and scale.
        if (birthpoint)
        {
            testObjUI.transform.position = new Vector3(birthpoint.transform.position.x, birthpoint.transform.position.y,
                birthpoint.transform.position.z);
            entityView.gameObject.transform.localScale = Vector3.one * ConstModelScale;
            entityView.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        ReadCreatePlayModel((int)index, (int)sexidex);
        // With no matching table entry, role, sex, mesh and weapon are not set on the entity.
        if (m_roldemodel != null)
        {
            entityView.SetValueT<uint>("MainWeaponQualityLevel", m_MinQualityLevel);
            entityView.SetValueT<Role>("Role", (Role)index);
            entityView.SetValueT<Sex>("Sex", (Sex)sexidex);
            entityView.SetValueT<string>("ModelMeshName", m_roldemodel.clothmodel);//装备模型名
            entityView.SetValueT<string>("MainWeaponName", m_roldemodel.weapon); //武器模型名
        }
    }

    //玩家进入选人界面动作
    private void ShowPlayerLook(SelectPlayerData data)
    {
        if (data == null || data.charid == 0)
            return;

        if (m_createmodelid != 0)
        {
            EntityManager.Me.DestroyEntityNoCache(m_createmodelid);
        }

        m_createmodelid = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, data.charid);

        //主角模型队列
        GameObject testObjUI = new GameObject("CreatePlayer");
        EntityCreator.CreateViewEntity(testObjUI, m_createmodelid, false, "Entity");
        EntityBaseComponent entityView = testObjUI.GetComponent<EntityBaseComponent>();
        testObjUI.transform.parent = Util.PlayerRoot.transform;

        EntityUtil.PreInitEntity(testObjUI);
        EntityUtil.InitEntity(testObjUI);

        entityView.SetValueT<PlayerWeaponState>("WeaponState", PlayerWeaponState.LoginState);

        GameObject birthpoint = GameObject.Find("LoginBirthPoint");
        entityView.RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);

        MapScreenPlayerData_Util.Entity_Add_SelectPlayerData(entityView, data);
        if (birthpoint)
        {
            testObjUI.transform.position = new Vector3(birthpoint.transform.position.x, birthpoint.transform.position.y,
                birthpoint.transform.position.z);
            entityView.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
            entityView.gameObject.transform.localScale = Vector3.one * ConstModelScale;
        }
    }

    //验证返回信息
    public void CheckNameRetrun(byte err_code)
    {
        if (err_code == 0)
        {
            CreateSelectClientCmd cmd = new CreateSelectClientCmd();

            Array.Copy(m_createCharName, cmd.data.name, m_createCharName.Length);
            cmd.data.race = (uint)Race.Race_Human;
            cmd.data.role = (byte)RoleArray[m_CreateRoleIndex];
            cmd.data.sex = (byte)SexArray[m_CreateRoleIndex];
            cmd.data.country = m_createCharCountry;
            Utf8Util.CopyStringToByteArray(PlayerPrefs.GetString("LoginUserName", ""), ref cmd.data.account);
            cmd.data.accid = 0;
            cmd.data.charid = 0;
            Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.CREATE_SELECT_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// Requests four entity prefabs with no callback, so they are loading before the create preview
    /// needs them.
    /// </summary>
    private void PreloadCreateEntityResource()
    {
        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "fashinv50",
                                    null, null);
        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "fazhang50",
                                    null, null);

        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "jianshinan40",
                                    null, null);
        ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "jian40",
                                    null, null);
    }

    /// <summary>
    /// If a listed name matches m_createCharName, the panel enters the game with that character
    /// instead of opening. For example, with a new name second in the list, m_selectCharIndex
    /// becomes 2 and list element 1 is selected. The name buffer is cleared first so the next
    /// ShowPanel does not enter the game again.
    /// </summary>
    public override void ShowPanel()
    {
        int nameCheck = CheckNameInList();
        if (nameCheck != -1)
        {
            m_selectCharIndex = (byte)nameCheck;
            Array.Clear(m_createCharName, 0, m_createCharName.Length);
            OnSelCharEnterBtn();
        }
        else
        {
            base.ShowPanel();

            // The base call may leave no game object yet. In that case there is nothing to set up.
            if (null == gameObject)
            {
                return;
            }

            // With no characters, this goes straight to the create view, set up the same way as
            // clicking an empty slot.
            if (TSingleton<LoginSystem>.Me.m_SelectPlayerList.Count <= 0)
            {
                m_OldCharacterObj = null;
                PreloadCreateEntityResource();
                CreateCharactorUI.SetActive(true);
                SelectCharactorUI.SetActive(false);
                DelCharactorUI.SetActive(false);
                UIInput createName = CoreUtility.findGameObject(gameObject, "CC_NameInput").GetComponent<UIInput>();
                createName.value = "";

                m_CreateRoleIndex = RoleToRoleArrayIndex(TSingleton<LoginSystem>.Me.m_LeastRole) - 1;
                CreateSwitchRole();
                return;
            }

            CreateCharactorUI.SetActive(false);
            SelectCharactorUI.SetActive(true);
            DelCharactorUI.SetActive(false);
            RefreshPlayerList();
        }
    }

    /// <summary>
    /// Returns the 1-based position of the first character whose decoded name equals
    /// m_createCharName, or -1 if none does.
    /// </summary>
    private int CheckNameInList()
    {
        int listNum = TSingleton<LoginSystem>.Me.m_SelectPlayerList.Count;

        for (int i = 1; i <= listNum; ++i)
        {
            if (Utf8Util.String(TSingleton<LoginSystem>.Me.m_SelectPlayerList[i - 1].name) == Utf8Util.String(m_createCharName))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Fills three fixed slots. Slots covered by the list show head icon and level, and the rest
    /// show the create label. On the first pass it also selects slot 1, toggles it on, and runs
    /// OnSelectCharChanged so the first slot is shown and chosen.
    /// </summary>
    private void RefreshPlayerList()
    {
        for (int i = 1; i <= 3; ++i)
        {
            GameObject RoleChara = CoreUtility.findGameObject(SelectCharactorUI, "SelChar_Char_" + i);
            if (RoleChara)
            {
                UISprite sprite = CoreUtility.findGameObjectComponent<UISprite>(RoleChara, "Icon");
                UILabel name = CoreUtility.findGameObjectComponent<UILabel>(RoleChara, "LabelCreatePlayer");
                UILabel lv = CoreUtility.findGameObjectComponent<UILabel>(RoleChara, "Level");

                if (i <= TSingleton<LoginSystem>.Me.m_SelectPlayerList.Count)
                {
                    SelectPlayerData selectData = TSingleton<LoginSystem>.Me.m_SelectPlayerList[i - 1];
                    name.gameObject.SetActive(false);
                    sprite.enabled = true;
                    sprite.spriteName = CreateSelectPanel.SpriteHead0[selectData.sex - 1];
                    name.gameObject.SetActive(false);
                    lv.enabled = true;
                    lv.text = "Lv" + selectData.level;
                }
                else
                {
                    sprite.enabled = false;
                    sprite.enabled = false;
                    lv.enabled = false;
                    name.gameObject.SetActive(true);
                }
            }

            if (i == 1)
            {
                m_selectCharIndex = (byte)1;
                RoleChara.GetComponent<UIToggle>().value = true;
                OnSelectCharChanged(RoleChara);
            }
        }
    }

    /// <summary>
    /// With no characters there is nothing to return to, so the panel goes back to login. Otherwise
    /// the select view reopens with slot 1 chosen.
    /// </summary>
    private void OnCreateCharReturn(GameObject obj)
    {
        if (TSingleton<LoginSystem>.Me.m_SelectPlayerList == null || TSingleton<LoginSystem>.Me.m_SelectPlayerList.Count<=0)
        {
            SelCharBack();
            return;
        }

        CreateCharactorUI.SetActive(false);
        SelectCharactorUI.SetActive(true);
        DelCharactorUI.SetActive(false);
        m_selectCharIndex = 1;
        GameObject RoleChara = CoreUtility.findGameObject(SelectCharactorUI, "SelChar_Char_1");
        RoleChara.GetComponent<UIToggle>().value = true;
        RefreshPlayerList();
    }

    /// <summary>
    /// Asks the server for a random name for the sex tied to the current role. The reply arrives in
    /// ShowRanderName.
    /// </summary>
    private void RandCreateName(GameObject obj)
    {
        RequestRandomNameClientCmd cmd;
        cmd = new RequestRandomNameClientCmd();
        cmd.boy_or_girl = ((ushort)SexArray[m_CreateRoleIndex]);
        Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REQUEST_RANDOM_NAME_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Puts the server's name in the input and remembers it in curName. That lets Sex2Name
    /// recognise an unchanged generated name.
    /// </summary>
    public void ShowRanderName(string name)
    {
        if (null == gameObject)
        {
            return;
        }

        GameObject createName = CoreUtility.findGameObject(gameObject, "CC_NameInput");
        if (createName)
        {
            UIInput ipt = createName.GetComponent<UIInput>();
            ipt.value = name;

            curName = ipt.value;
        }
    }
    /// <summary>
    /// Moves to the next role, wrapping at the end: 0 becomes 1 and 1 becomes 0. The view is then
    /// redrawn.
    /// </summary>
    private void CreateSwitchRole()
    {
        if (null != m_OldCharacterObj)
        {
            UIPlayTween oldCharaTween = m_OldCharacterObj.GetComponent<UIPlayTween>();
        }


        m_CreateRoleIndex = (m_CreateRoleIndex + 1) % RoleArray.Length;
        ShowCurRoleCreateData();
    }

    /// <summary>
    /// Shows the current role's UI group, possibly requests a name, updates the description and
    /// rebuilds the preview. The localization keys are 1-based, so index 1 uses "CareerDesc_T2" and
    /// "CareerDesc_2".
    /// </summary>
    private void ShowCurRoleCreateData()
    {
        GameObject newCharaObj = CoreUtility.findGameObject(CreateCharactorUI, RoleUIGroup[m_CreateRoleIndex]);
        OnSwitchAnimation(newCharaObj);

        Sex2Name();

        m_DescTitle.key = "CareerDesc_T" + (m_CreateRoleIndex + 1);
        m_DescTitle.Localize();

        m_DescText.key = "CareerDesc_" + (m_CreateRoleIndex + 1);
        m_DescText.Localize();

        ShowCreatePlayModel((uint)RoleArray[m_CreateRoleIndex], (uint)(SexArray[m_CreateRoleIndex]));
    }

    /// <summary>
    /// Redraws only while the create view is visible. The select view does not depend on these
    /// records here.
    /// </summary>
    private void OnStatic_Record_DataLoaded(object arg)
    {
        if (null == gameObject)
        {
            return;
        }

        if (CreateCharactorUI.activeInHierarchy)
        {
            ShowCurRoleCreateData();
        }
    }
    
    private void SelCharBack()
    {
        ClosePanel();
        LoginPanel.Me.ShowPanel();
    }

    /// <summary>
    /// Requests a new random name only when the input is empty or still holds the last generated
    /// name. A name the user typed is kept.
    /// </summary>
    private void Sex2Name()
    {
        GameObject createName = CoreUtility.findGameObject(gameObject, "CC_NameInput");
        UIInput ipt = createName.GetComponent<UIInput>();

        if (ipt.value == "" || curName == ipt.value)
        {
            RequestRandomNameClientCmd cmd;
            cmd = new RequestRandomNameClientCmd();
            cmd.boy_or_girl = ((ushort)SexArray[m_CreateRoleIndex]);
            Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REQUEST_RANDOM_NAME_CLIENTCMD_C, cmd);
        }
    }

    /// <summary>
    /// If no BroadcastPanel exists, the tip is dropped without notice.
    /// </summary>
    private void SetErrorTip(string tip)
    {
        if (BroadcastPanel.Me)
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + tip);
        }
    }

    //获得可选择职业
    public static void SendLessRoleCommand()
    {
        RequestLessRoleClientCmd cmd = new RequestLessRoleClientCmd();
        Network.Message.SendCommand(ClientCmdFirstNumber.SELECT_CLIENTCMD, select_command.REQUEST_LESS_ROLE_CLIENTCMD_C, cmd);
    }

    /// <summary>
    /// Returns the array position of a role byte: Role_Warrior gives 0, Role_Rabbi gives 1, and any
    /// other value gives -1.
    /// </summary>
    private int RoleToRoleArrayIndex(byte role)
    {
        for (int i = 0, imax = RoleArray.Length; i < imax; ++i)
        {
            if (role == (byte)RoleArray[i])
            {
                return (i);
            }
        }

        return (-1);
    }

    /// <summary>
    /// Rebuilds the dragon soul icon list for a role by cloning a template under the role group's
    /// panel. Entries are deduplicated by the role's display id, so the first soul id with a given
    /// display id wins. Roles other than the two listed add no icons.
    /// </summary>
    private void CreateDragonSoulIconByRole(Role role, GameObject charaObj)
    {
        ResetModelClickMaskPos();
        m_AllowTrans = true;
        GameObject pDragonSoulPanel = CoreUtility.findGameObjectX(charaObj, "DragonSoulPanel.Parent");
        GameObject pIconTemplate = CoreUtility.findGameObjectX(gameObject, "CreateCharactorUI.CC_Group.DragonSoulGrid");
        if (null == pDragonSoulPanel || null == pIconTemplate)
        {
            return;
        }

        CoreUtility.DestroyAllChildrenImmediate(pDragonSoulPanel);

        List<int> allDragonSoulId = RCD.GetAllDragonSoulId();
        if (null == allDragonSoulId)
        {
            return;
        }

        // 过滤重复的信息
        List<int> distinctDragonSoulId = new List<int>();
        List<uint> distinctDisplayId = new List<uint>();
        for (int i = 0; i < allDragonSoulId.Count; ++i)
        {
            DragonSoulEntry pEntry = RCD.DragonSoulEntry(allDragonSoulId[i]);
            if (null == pEntry)
            {
                continue;
            }

            if (Role.Role_Warrior == role)
            {
                if (!distinctDisplayId.Contains(pEntry.EntityDisplayId_Warrior))
                {
                    distinctDisplayId.Add(pEntry.EntityDisplayId_Warrior);
                    distinctDragonSoulId.Add(allDragonSoulId[i]);
                }
            }
            else if (Role.Role_Rabbi == role)
            {
                if (!distinctDisplayId.Contains(pEntry.EntityDisplayId_Rabbi))
                {
                    distinctDisplayId.Add(pEntry.EntityDisplayId_Rabbi);
                    distinctDragonSoulId.Add(allDragonSoulId[i]);
                }
            }
        }

        for (int i = 0; i < distinctDragonSoulId.Count; ++i)
        {
            DragonSoulEntry pEntry = RCD.DragonSoulEntry(distinctDragonSoulId[i]);
            if (null == pEntry)
            {
                continue;
            }

            // Each clone is activated and stores its soul id in user data. OnDragonSoulIconClick
            // reads that id to build its localization keys.
            GameObject pIconGo = NGUITools.AddChild(pDragonSoulPanel, pIconTemplate);
            pIconGo.SetActive(true);

            NGUIX_UIUserData pUserData = pIconGo.GetComponent<NGUIX_UIUserData>();
            pUserData.IntValue = distinctDragonSoulId[i];

            UISprite pSprite = pIconGo.GetComponent<UISprite>();

            if (Role.Role_Warrior == role)
            {
                UIAtlas pAtlas = PanelManager.GetAtlas(pEntry.Imageset_C_Warrior);
                if (null != pAtlas)
                {
                    pSprite.atlas = pAtlas;
                    pSprite.spriteName = pEntry.Image_C_Warrior;
                }
            }
            else if (Role.Role_Rabbi == role)
            {
                UIAtlas pAtlas = PanelManager.GetAtlas(pEntry.Imageset_C_Rabbi);
                if (null != pAtlas)
                {
                    pSprite.atlas = pAtlas;
                    pSprite.spriteName = pEntry.Image_C_Rabbi;
                }
            }
        }

        // The table and scroll view are re-laid after the children change, so the new icons are
        // positioned and scrolled to the start.
        UITable pUITable = pDragonSoulPanel.GetComponent<UITable>();
        if (null != pUITable)
        {
            pUITable.Reposition();
        }

        UIScrollView pUIScrollView = pDragonSoulPanel.GetComponentInParent<UIScrollView>();
        if (null != pUIScrollView)
        {
            pUIScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// Shows the clicked dragon soul's title and text, using keys built from the id stored on the
    /// icon.
    /// </summary>
    private void OnDragonSoulIconClick(GameObject obj)
    {
        NGUIX_UIUserData pUserData = obj.GetComponent<NGUIX_UIUserData>();
        m_DescTitle.key = "DragonDescTitle_" + pUserData.IntValue;
        m_DescTitle.Localize();

        m_DescText.key = "DragonDesc_" + pUserData.IntValue;
        m_DescText.Localize();
    }

    /// <summary>
    /// Disabled while role groups tween and re-enabled by the disappear tween's finish callback,
    /// which blocks clicks during a switch.
    /// </summary>
    BoxCollider m_CharBoxClidder;
    /// <summary>
    /// The role group now shown. Null means the next switch shows the new group without a tween.
    /// </summary>
    GameObject m_OldCharacterObj = null;

    private void PreLoadTransEffect(object model_name)
    {
    }

    /// <summary>
    /// Places the UI ClickMask over a 3D scene point. The point goes to viewport space with the
    /// main camera, then back to world space with the UI layer's camera.
    /// </summary>
    private void ResetModelClickMaskPos()
    {
        GameObject profilePoint = GameObject.Find("EditorBirthPoint");
        if (null != profilePoint)
        {
            GameObject ClickMask = CoreUtility.findGameObjectX(SelectCharactorUI, "ClickMask");
            if (null != ClickMask)
            {
                Camera camera = NGUITools.FindCameraForLayer(gameObject.layer);
                Vector3 newPos = Camera.main.WorldToViewportPoint(profilePoint.transform.position);
                newPos = camera.GetComponent<Camera>().ViewportToWorldPoint(newPos);
                ClickMask.transform.position = newPos;
            }
        }
    }

    /// <summary>
    /// Waits 0.3 seconds after the avatar attaches, then plays the login spell.
    /// </summary>
    private void OnAvatarAttached(object arg)
    {
        TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(0.3f, OnModelClick);
    }

    /// <summary>
    /// Looks up the preview by the current m_createmodelid. If the preview was replaced during the
    /// delay, the spell plays on the new one. A missing Role value falls back to Role_Num.
    /// </summary>
    private void OnModelClick()
    {
        EntitySpellComponent pSpell = EntityManager.Me.GetEntityComponent<EntitySpellComponent>(m_createmodelid);
        if (null != pSpell)
        {
            Role role = pSpell.GetValueT<Role>("Role", Role.Role_Num);
            ProfessionDefaultSkill pEntry = RCD.ProfessionDefaultSkill((int)role);
            if (null != pEntry)
            {
                Spell pSpellEntity = RCD.Spell(pEntry.LoginSpellId);
                pSpell.ExhibitSpell(pSpellEntity);
            }
        }
    }


    private GameObject m_LoginEffectObj = null;
    /// <summary>
    /// The birth point's position is passed as user data, so the callback can place the effect.
    /// Without a birth point, no effect is requested.
    /// </summary>
    private void LoadLoginPlayerEffect()
    {
        GameObject birthPoint = GameObject.Find("LoginBirthPoint");
        if (birthPoint)
        {
			EffectResourceDatabase.Me.RequestResource(LoginPlayerEffectName,
					new OnResouceLoaded(OnResetEffectPos), birthPoint.transform.position);
        }
    }

    /// <summary>
    /// Unboxes the Vector3 given at request time and puts a new instance of the loaded effect
    /// there. Null states or resources are ignored.
    /// </summary>
    public void OnResetEffectPos(ResourceState resState, object userData)
    {
		if (resState == null || null == resState.resObject)
            return;

		m_LoginEffectObj = UnityEngine.Object.Instantiate(resState.resObject) as GameObject;
        if (null != m_LoginEffectObj)
        {
			m_LoginEffectObj.name = LoginPlayerEffectName;
            m_LoginEffectObj.transform.position = (Vector3)userData;
            m_LoginEffectObj.SetActive(true);
            m_LoginEffectObj.transform.localScale = Vector3.one * ConstModelScale;
        }
    }

    /// <summary>
    /// First hides every role group. If no group was shown before, the new one jumps to its final
    /// appear state. Otherwise both groups are activated, the new one tweens in and the old one
    /// tweens out, and clicks are blocked until the old one finishes. The new group is then
    /// recorded as the current one.
    /// </summary>
    void OnSwitchAnimation(GameObject newCharaObj)
    {
        for (int i = 0, imax = RoleUIGroup.Length; i < imax; ++i)
        {
            GameObject otherChara = CoreUtility.findGameObject(CreateCharactorUI, RoleUIGroup[i]);
            if (null != otherChara)
            {
                otherChara.SetActive(false);
            }
        }

        if (null == m_OldCharacterObj)
        {
            // No old character, directly let it appear
            newCharaObj.SetActive(true);
            OnSetCharacterAnimationEnd(newCharaObj, true);
        }
        else
        {
            m_CharBoxClidder.enabled = false;
            newCharaObj.SetActive(true);
            m_OldCharacterObj.SetActive(true);

            OnPlaySwicthAnimation(newCharaObj, true);
            OnPlaySwicthAnimation(m_OldCharacterObj, false);
        }

        m_OldCharacterObj = newCharaObj;
    }

    /// <summary>
    /// Puts every disappear tween at its start and every appear tween at its end, so the group
    /// looks fully shown. It then rewinds only the requested group. For an appear, the appear
    /// tweens end up at their start, ready to play in.
    /// </summary>
    void OnSetCharacterAnimationBegin(GameObject charaObj, bool Isappear)
    {
        if (null == charaObj)
        {
            return;
        }

        UITweener[] allTween = charaObj.GetComponentsInChildren<UITweener>();
        int targetGroup = Isappear ? APPEAR_GROUP : DISAPPEAR_GROUP;
        if (null != allTween)
        {
            foreach (UITweener tween in allTween)
            {
                if (DISAPPEAR_GROUP == tween.tweenGroup)
                {
                    tween.ResetToBeginning();
                }
                else if (APPEAR_GROUP == tween.tweenGroup)
                {
                    tween.Sample(1f, true);
                }
            }

            foreach (UITweener tween in allTween)
            {
                if (tween.tweenGroup == targetGroup)
                {
                    tween.ResetToBeginning();
                }
            }
        }
    }

    /// <summary>
    /// Jumps the requested group's tweens to their end. Used when a group should appear without an
    /// animation.
    /// </summary>
    void OnSetCharacterAnimationEnd(GameObject charaObj, bool Isappear)
    {
        if (null == charaObj)
        {
            return;
        }

        UITweener[] allTween = charaObj.GetComponentsInChildren<UITweener>();
        int targetGroup = Isappear ? APPEAR_GROUP : DISAPPEAR_GROUP;
        if (null != allTween)
        {
            foreach (UITweener tween in allTween)
            {
                if (tween.tweenGroup == targetGroup)
                {
                    tween.Sample(1f, true);
                }
            }
        }
    }

    /// <summary>
    /// Prepares the tween state, then plays the requested group through UIPlayTween. Old finish
    /// callbacks are cleared after Play so they do not pile up across switches. Only a disappearing
    /// group gets a callback, which hides it and re-enables the character collider.
    /// </summary>
    void OnPlaySwicthAnimation(GameObject charaObj, bool Isappear)
    {
        if (null == charaObj)
        {
            return;
        }

        OnSetCharacterAnimationBegin(charaObj, Isappear);
        UIPlayTween tween = charaObj.GetComponent<UIPlayTween>();
        if (null == tween)
        {
            return;
        }

        int targetGroup = Isappear ? APPEAR_GROUP : DISAPPEAR_GROUP;
        tween.tweenGroup = targetGroup;
        tween.Play(true);
        tween.onFinished.Clear();
        if (!Isappear)
        {
            tween.onFinished.Add(new EventDelegate(delegate()
            {
                charaObj.SetActive(false);
                m_CharBoxClidder.enabled = true;
            }));
        }
    }

    bool m_AllowTrans = true;
}
