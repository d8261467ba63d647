/*
 * Holds the single UI manager for the scene. It registers panels and sub-panels by name, ticks the
 * panels that opt into per-frame updates, and loads UI atlases and layouts from asset bundles on
 * demand. Awake wires NGUIX hooks to this instance and publishes it as the static Me, and every
 * static lookup goes through Me. Atlas and layout loads share one pattern: a dictionary key
 * holding null marks a load in progress, and later requests poll that key every 0.1 seconds for a
 * bounded number of tries. A layout load first fetches each atlas it lists, then its own bundle,
 * and instantiates it under UICameraRoot while adjusting the global loading and wait counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelManager : MonoBehaviour
{
    /// <summary>
    /// Keys are panel type names added by AddNewPanel, plus the fixed key "MoviePanel" from
    /// LoadSpecialPanels.
    /// </summary>
    private Dictionary<string, PanelBase> m_panelDict = new Dictionary<string, PanelBase>();
    private Dictionary<string, SubPanelBase> m_SubPanelDict = new Dictionary<string, SubPanelBase>();

    /// <summary>
    /// Maps an atlas name to its instantiated clone; a present key with a null value means that
    /// atlas is being downloaded.
    /// </summary>
    private Dictionary<string, GameObject> m_resAtlasDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Maps a layout id to its instantiated root; a null value means the layout is still loading.
    /// </summary>
    private Dictionary<string, GameObject> m_resLayoutDict = new Dictionary<string, GameObject>();

    private List<PanelBase> m_updateList = new List<PanelBase>();     ///所有需要更新的panel

    /// <summary>
    /// Each successfully downloaded atlas or layout bundle is appended here, including atlas
    /// bundles whose main asset turned out not to be a GameObject.
    /// </summary>
    private List<AssetBundle> m_loadedAssetBundle = new List<AssetBundle>();

    /// <summary>
    /// Callback type LoadLayout runs once a layout is available; it takes no arguments.
    /// </summary>
    public delegate void OnLoadedDelgetage();

    /// <summary>
    /// Name of the child object that cloned atlases are parented under.
    /// </summary>
    private const string _UI_Resource_Root_ = "_UI_Resource_Root_";

    /// <summary>
    /// Returns null both for a layout never requested and for one still loading.
    /// </summary>
    public GameObject getLayoutResource(string layout)
    {
        GameObject goTemp = null;

        this.m_resLayoutDict.TryGetValue(layout, out goTemp);

        return goTemp;
    }

    /// <summary>
    /// Points the static NGUIX hooks at this manager, so NGUI-side code can resolve panels by name,
    /// fetch loaded atlases and ask this instance to start atlas downloads.
    /// </summary>
    void SetNGUIXCallback()
    {
        NGUIX_UITextureHandler.SetUiTextureHandleFunction();
        NGUIX_UIPanelMessage.GetPanelByNameHandler = PanelMesssageGetPanel_or_SubPanel;
        NGUIX_CustomLabelStyle.SetLabelStyleHandler = CustomFontStyle.SetLabelStyle;
        NGUIX_UIControlEnableComponent.SetUIControlEnableInfoHandler = UIControlEnableComponent.SetUIControlEnableInfo;
        NGUIX_AtlasHandle.AddHandle(GetAtlas);
        NGUIX_AtlasHandle.ms_RequestHandle = RequestUIAtlas;
    }

    private void Awake()
    {
        SetNGUIXCallback();
        // Me is set only after the hooks are installed; until Awake runs, every static lookup here
        // returns null.
        Me = this;
    }

    GameObject m_UIRoot = null;
    //uiroot object
    public GameObject UIRootObject
    {
        get
        {
            if (null == m_UIRoot)
            {
                // The result is cached, but while the child is not found the field stays null and
                // the search repeats on each access.
                m_UIRoot = CoreUtility.findGameObject(this.gameObject, "UICameraRoot");
            }
            return m_UIRoot;
        }
    }
    /// <summary>
    /// Does nothing if UICameraRoot is missing. Otherwise the created movie panel replaces any
    /// entry under "MoviePanel" and is deactivated before AutoPlayStartMovie is called.
    /// </summary>
    public void LoadSpecialPanels()
    {
        Transform rootTrans = CoreUtility.findTransform(transform, "UICameraRoot");

        if (rootTrans)
        {
            MoviePanel moviePanel = MoviePanel.Create(rootTrans);

            if (moviePanel)
            {
                m_panelDict["MoviePanel"] = moviePanel;
                moviePanel.gameObject.SetActive(false);

                moviePanel.AutoPlayStartMovie();
            }
        }
    }

    private void OnDestroy()
    {
        // Clearing Me makes GetPanel, GetSubPanel and GetAtlas return null from here on.
        Me = null;
        m_panelDict.Clear();
        m_resAtlasDict.Clear();
    }

    public void addPanelToUpdateList(PanelBase p)
    {
        // The Contains check keeps each panel in the list once, so it gets at most one Update call
        // per frame.
        if (!m_updateList.Contains(p))
        {
            m_updateList.Add(p);
        }
    }

    public void removePanelFromUpdateList(PanelBase p)
    {
        m_updateList.Remove(p);
    }

    private void Update()
    {
        // An exception from one panel is logged and the remaining panels still update. Panels
        // whose object is destroyed or inactive in the hierarchy are skipped.
        m_updateList.ForEach(p =>
        {
            try
            {
                if (p.gameObject && p.gameObject.activeInHierarchy)
                    p.Update();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
    }

    /// <summary>
    /// Only these three panels get the post-camera pass, each only when its static instance exists.
    /// </summary>
    public void UpdateAfterCamera()
    {
        if (NamePanel.Me)
        {
            NamePanel.Me.UpdateAfterCamera();
        }

        if (NpcTalkBubblePanel.Me)
        {
            NpcTalkBubblePanel.Me.UpdateAfterCamera();
        }
        if (MainPlayerHpPanel.Me)
        {
            MainPlayerHpPanel.Me.UpdateAfterCamera();
        }
    }

    /// <summary>
    /// Installed as the NGUIX panel-by-name handler. A panel wins over a sub-panel with the same
    /// name; when neither exists it logs and returns null.
    /// </summary>
    static object PanelMesssageGetPanel_or_SubPanel(string name)
    {
        PanelBase panel = GetPanel(name);
        if (panel != null)
            return panel;

        SubPanelBase subPanel = GetSubPanel(name);

        if (null == subPanel) Debug.Log("Cant Find Panel or SubPanel := " + name);

        return subPanel;
    }
    public static PanelBase GetPanel(string name)
    {
        if (Me)
        {
            // Static entry point: returns null when no manager instance exists.
            return Me.GetPanel1(name);
        }

        return null;
    }

    public static SubPanelBase GetSubPanel(string name)
    {
        if (Me)
        {
            return Me.GetSubPanel1(name);
        }
        return null;
    }

    public SubPanelBase GetSubPanel1(string name)
    {
        SubPanelBase panel = null;
        m_SubPanelDict.TryGetValue(name, out panel);
        return panel;
    }

    /// <summary>
    /// Dangerous face
    /// </summary>
    /// <param name="name"></param>
    /// <param name="panel"></param>
    public void AddSubPanel(string name, SubPanelBase panel)
    {
        // The indexer replaces any sub-panel already stored under this name.
        m_SubPanelDict[name] = panel;
    }

    /// <summary>
    /// Dangerous
    /// </summary>
    /// <param name="name"></param>
    public void RemoveSubPanel(string name)
    {
        // Removing a name that is not present leaves the map unchanged.
        m_SubPanelDict.Remove(name);
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static PanelManager Me;

    private PanelBase GetPanel1(string name)
    {
        PanelBase panel = null;
        m_panelDict.TryGetValue(name, out panel);
        return panel;
    }

    public static UIAtlas GetAtlas(string name)
    {
        if (Me)
        {
            // Gives null while the atlas is still loading, because its placeholder value is null,
            // and also when the clone has no UIAtlas component.
            GameObject res = Me.GetResObject(name);
            if (res)
                return res.GetComponent<UIAtlas>();
        }
        return null;
    }

    public GameObject GetResObject(string name)
    {
        GameObject res = null;
        m_resAtlasDict.TryGetValue(name, out res);
        return res;
    }


    void AddNewPanel<T>() where T : PanelBase, new()
    {
        // The key is the class name, so AddNewPanel<LoginPanel>() registers "LoginPanel". When
        // that key already exists, no new instance is constructed.
        string name = typeof(T).Name;
        if (this.m_panelDict.ContainsKey(name))
            return;
        // Panels are plain objects created with new() here, not components added to a GameObject.
        var completeLoad = new T();
        this.m_panelDict.Add(name, completeLoad);
    }


    public void ClosePanels(LayoutClass lc)
    {
        foreach (var panel in m_panelDict.Values)
        {
            // Only panels of the given layout class that are currently visible are closed.
            if (panel.LayoutClass == lc && panel.visible)
                panel.ClosePanel();
        }
    }

    /// <summary>
    /// These flags make AddLoginPanels and AddRunningPanels take effect once each; repeat calls
    /// return at once.
    /// </summary>
    bool m_LoginPanelAdded = false;
    bool m_RunningPanelAdded = false;

    //add login Panel
    public void AddLoginPanels()
    {
        if (m_LoginPanelAdded) return;

        AddNewPanel<WaitingPanel>();
        AddNewPanel<NoticeDialogPanel>();
        AddNewPanel<LoginPanel>();
        AddNewPanel<SnapShootPanel>();
        AddNewPanel<LoadingPanel>();
        AddNewPanel<CreateSelectPanel>();
        AddNewPanel<BroadcastPanel>();
        AddNewPanel<ClientGMHelperPanel>();
        AddNewPanel<CameraMaskPanel>();
        AddNewPanel<ServerStatePanel>();

        m_LoginPanelAdded = true;
    }

    //add game panel
    public void AddRunningPanels()
    {
        if (m_RunningPanelAdded) return;

        AddNewPanel<LayoutWaitLoadingPanel>();
        AddNewPanel<EventCapturePanel>();
        AddNewPanel<HUDPanel>();
        AddNewPanel<FightingPanel>();
        AddNewPanel<FightTopDepthPanel>();
        AddNewPanel<PlayerAlwaysPanel>();
        AddNewPanel<CharacterPanel>();
        AddNewPanel<ExitPanel>();
        AddNewPanel<NamePanel>();
        AddNewPanel<FirstBattleGuidePanel>();
        AddNewPanel<NewPlayerGuidePanel>();
        AddNewPanel<DailyTaskPanel>();
        AddNewPanel<AwardTaskPanel>();
        AddNewPanel<ChatPanel>();
        AddNewPanel<ShopPanel>();
        AddNewPanel<WorldMapPanel>();
        AddNewPanel<InstancePanel>();
        AddNewPanel<InstanceResultPanel>();
        AddNewPanel<SocialPanel>();
        AddNewPanel<ArenaPanel>();
        AddNewPanel<GuildPanel>();
        AddNewPanel<GuildInviteManagePanel>();
        AddNewPanel<PlayerInfoPanel>();
        AddNewPanel<ItemCursorPanel>();
        AddNewPanel<AdventurePanel>();
        AddNewPanel<MulPlayerPreparePanel>();
        AddNewPanel<MallNewPanel>();
        AddNewPanel<MulInstancePanel>();
        AddNewPanel<ArenaResultPanel>();
        AddNewPanel<OperaSubtitlePanel>();//剧情提示
        AddNewPanel<RankListPanel>();
        AddNewPanel<GuildInstancePanel>();
        AddNewPanel<TopDepthPanel>();
        AddNewPanel<NpcTalkBubblePanel>();
        AddNewPanel<ToolTipPanel>();
        AddNewPanel<MainPlayerHpPanel>();
        AddNewPanel<SysPlaCardPanel>();
        AddNewPanel<GuildInfoPanel>();
        AddNewPanel<EquipDragonsoulPanel>();
        AddNewPanel<InstanceExplainPanel>();
        AddNewPanel<DragonSoulExchangePanel>();
        AddNewPanel<OnhookPanel>();
        AddNewPanel<ItemGainPanel>();
        AddNewPanel<AncientBattlePanel>();
        AddNewPanel<SelectPackagePanel>();
        AddNewPanel<MagicDragonTowerPanel>();
        AddNewPanel<OperateEquipPanel>();
        AddNewPanel<TowerResultPanel>();
        AddNewPanel<GuildBattlePanel>();
        AddNewPanel<GuildBattleInstancePanel>();
        AddNewPanel<DragonSoulFetchPanel>();
        AddNewPanel<IntensifyPanel>();
        AddNewPanel<AddStrenghPanel>();
        AddNewPanel<WelfarePanel>();
        AddNewPanel<WishPanel>();
        AddNewPanel<InvitePlayerPanel>();
        AddNewPanel<DragonSoulInheritPanel>();
        AddNewPanel<VipPanel>();
        AddNewPanel<DragonStoneToolTipPanel>();
        AddNewPanel<FirstChargePanel>(); 
        AddNewPanel<LeveUpPanel>();
        AddNewPanel<GoldFetchPanel>();
        AddNewPanel<InstanceFailResultPanel>();
        AddNewPanel<GiftResultPanel>();
        AddNewPanel<InstanceTargetPanel>();
        AddNewPanel<AwardTaskResultPanel>();
        AddNewPanel<GuildBattleResultPanel>();
        AddNewPanel<AutoFightSetPanel>();
        AddNewPanel<ArenaThreeInstancePanel>();
        AddNewPanel<FirstCharge1Panel>();
        AddNewPanel<ItemFastGotPanel>();
        AddNewPanel<AncientBattleResultPanel>();
        AddNewPanel<AssistTextPanel>();
        AddNewPanel<DragonSoulRecyclePanel>();
        AddNewPanel<BossBirthWarningPanel>();
        AddNewPanel<FirstCharge2Panel>();
        AddNewPanel<ActivityPanel>();
        AddNewPanel<DragonSoulListPanel>(); 
        AddNewPanel<SkillPanel>();
        AddNewPanel<ArenaRobotPanel>();
        AddNewPanel<OperateEquipEffectPanel>();
        AddNewPanel<TokenMoneyPanel>();
        AddNewPanel<ArenaRobotResultPanel>();
        AddNewPanel<QueuePanel>();
        AddNewPanel<InstanceCommonSucceedPanel>();
        AddNewPanel<OperateDragonSkillPanel>();

        m_RunningPanelAdded = true;
    }

    public void RequestUIAtlas(string atlas_name, NGUIX_AtlasHandle.ResponesAtlasLoad on_load)
    {
        // The download runs as a coroutine on this component, so it stops if this object is
        // disabled or destroyed.
        StartCoroutine(doRequestUIAtlas(atlas_name, on_load));
    }

    IEnumerator doRequestUIAtlas(string atlas, NGUIX_AtlasHandle.ResponesAtlasLoad on_load)
    {
        // A present key means the atlas is loaded or still loading. The loop polls at most 1001
        // times at 0.1 seconds, about 100 seconds. It exits early once a value appears, or once a
        // failed load removes the key.
        if (m_resAtlasDict.ContainsKey(atlas))
        {
            /// s wait for try load atlas done

            for (int i = 0; i <= 1000; i++)
            {
                if (m_resAtlasDict.ContainsKey(atlas) && null == m_resAtlasDict[atlas])
                    yield return new WaitForSeconds(0.1f);
                else
                    break;
            }

            // on_load runs after the wait whatever the outcome; GetAtlas yields null if the wait
            // timed out or the other load failed.
            if (null != on_load)
                try
                {
                    on_load(atlas, GetAtlas(atlas));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            /// e wait for try load atlas done
        }
        else
        {
            // The null placeholder goes in before the first yield, so a second request for the
            // same atlas finds the key and waits instead of starting a second download. If the
            // download or the atlas in it fails, the key is removed, so a later request loads again.
            m_resAtlasDict.Add(atlas, null);

            // For atlas "Common" the relative path is "ui/atlas_Common.unity3d", which
            // ResManager.WWW_Path turns into the full URL.
            string path_of_atlas = ResManager.WWW_Path("ui/atlas_" + atlas + ".unity3d");

            Debug.Log("Load Atlas( " + path_of_atlas + " )");

            // A CRC of 0 turns off the CRC check in LoadFromCacheOrDownload.
            WWW www = WWW.LoadFromCacheOrDownload(path_of_atlas, 0, 0);
            yield return www;

            if (www.error != null)
            {
                Debug.LogError(www.error);
                m_resAtlasDict.Remove(atlas);
                if (null != on_load)
                    try
                    {
                        on_load(atlas, null);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
            }
            else
            {
                // The bundle is kept before the main asset is checked, so it is recorded even when
                // the atlas then fails.
                m_loadedAssetBundle.Add(www.assetBundle);

                GameObject treeGo = www.assetBundle.mainAsset as GameObject;
                if (null == treeGo)
                {
                    Debug.LogError("Load Atlas Failed := " + atlas);
                    m_resAtlasDict.Remove(atlas);
                }
                else
                {

                    // The stored value is a clone of the bundle's main asset, renamed to the atlas
                    // name and parented under the resource root.
                    GameObject cloneGo = GameObject.Instantiate(treeGo) as GameObject;

                    if (cloneGo)
                    {
                        GameObject root = CoreUtility.findGameObject(gameObject, _UI_Resource_Root_);

                        cloneGo.transform.parent = root.transform;

                        m_resAtlasDict[atlas] = cloneGo;
                        cloneGo.name = atlas;
                        // Here on_load runs only when the atlas was cloned. On asset errors it is
                        // never called; on a download error it gets a null atlas.
                        if (null != on_load)
                            try
                            {
                                on_load(atlas, cloneGo.GetComponent<UIAtlas>());
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                    }


                }
            }


        }

    }

    /// <summary>
    /// Three cases. A loaded layout runs on_load at once. A layout still loading, with a null
    /// value, returns without calling on_load or starting anything. An unknown layout has its
    /// config looked up and loaded, or an error is logged if there is no config.
    /// </summary>
    public void LoadLayout(string layout, OnLoadedDelgetage on_load)
    {
        GameObject goTemp = null;
        if (this.m_resLayoutDict.TryGetValue(layout, out goTemp))
        {
            if (null != goTemp)
            {
                if (on_load != null)
                    on_load();
            }
        }
        else
        {
            var uiloadcfg = RCD.SelectDic<string, UILayoutLoadConfig>(layout);

            if (uiloadcfg == null)
            {
                Debug.LogError("Can not find UILayoutLoadConfig := " + layout);
                return;
            }

            StartCoroutine(DoLoadLayout(uiloadcfg, on_load));
        }
    }

    IEnumerator DoLoadLayout(UILayoutLoadConfig uiLoadCfg, OnLoadedDelgetage on_load)
    {
        // Each exit path below pairs this with DecResourceLoadingCount.
        ResManager.IncResourceLoadingCount();

        // Waits for a load already under way: up to 501 polls at 0.1 seconds, about 50 seconds.
        // on_load runs only if the layout object appeared in that time.
        if (this.m_resLayoutDict.ContainsKey(uiLoadCfg.id))
        {
            bool layoutReady = false;
            for (int i = 0; i <= 500; i++)
            {
                if (null == m_resLayoutDict[uiLoadCfg.id])
                    yield return new WaitForSeconds(0.1f);
                else
                {
                    layoutReady = true;
                    break;
                }
            }

            if (layoutReady && on_load != null) on_load();
            ResManager.DecResourceLoadingCount();
        }
        else
        {

            // The wait count excludes the layout with id "LayoutWaitLoadingPanel". For every other
            // id, this increment is matched by DecWaitCount on both the error and the success
            // exit.
            if (!"LayoutWaitLoadingPanel".Equals(uiLoadCfg.id))
            {
                LayoutWaitLoadingPanel.AddWaitCount();
            }

            // The placeholder is added before the first yield, so a LoadLayout call for this id in
            // the meantime sees the key and does not start a second coroutine.
            this.m_resLayoutDict.Add(uiLoadCfg.id, null);

            var atlasNameList = uiLoadCfg.getAtlasList();

            // Requiring Package_0_Atlas also pulls in Package_1_Atlas.
            if (atlasNameList.Contains("Package_0_Atlas"))
                atlasNameList.Add("Package_1_Atlas");

            //Find parent node for collect recource asset bundle
            GameObject parentDupNode = CoreUtility.findGameObject(gameObject, _UI_Resource_Root_);

            // Atlases are handled one after another, each download finishing before the next
            // starts.
            foreach (var atlas in atlasNameList)
            {
                // Uses the same 1001-try, 0.1-second poll as doRequestUIAtlas. A timeout or failed
                // atlas does not stop the layout from loading.
                if (m_resAtlasDict.ContainsKey(atlas))
                {
                    /// s wait for try load atlas done

                    for (int i = 0; i <= 1000; i++)
                    {
                        if (m_resAtlasDict.ContainsKey(atlas) && null == m_resAtlasDict[atlas])
                            yield return new WaitForSeconds(0.1f);
                        else
                            break;
                    }
                    /// e wait for try load atlas done
                }
                else
                {
                    m_resAtlasDict.Add(atlas, null);

                    string path_of_atlas = ResManager.WWW_Path("ui/atlas_" + atlas + ".unity3d");
                    Debug.Log("Load Atlas( " + path_of_atlas + " )");

                    WWW www = WWW.LoadFromCacheOrDownload(path_of_atlas, 0, 0);
                    yield return www;

                    // A failed atlas is dropped from the map so a later request can retry it, and
                    // the loop moves on to the next atlas.
                    if (www.error != null)
                    {
                        Debug.LogError(www.error);
                        m_resAtlasDict.Remove(atlas);
                    }
                    else
                    {
                        m_loadedAssetBundle.Add(www.assetBundle);

                        GameObject treeGo = www.assetBundle.mainAsset as GameObject;
                        if (null == treeGo)
                        {
                            Debug.LogError("Load Atlas Failed := " + atlas);
                            m_resAtlasDict.Remove(atlas);
                        }
                        else
                        {
                            GameObject cloneGo = GameObject.Instantiate(treeGo) as GameObject;

                            if (cloneGo)
                            {
                                cloneGo.transform.parent = parentDupNode.transform;

                                m_resAtlasDict[atlas] = cloneGo;
                                cloneGo.name = atlas;
                            }
                        }
                    }
                }



            }

            atlasNameList.Clear();

            // For id "Bag" the relative path is "ui/layout_Bag.unity3d".
            string path_of_layout = ResManager.WWW_Path("ui/layout_" + uiLoadCfg.id + ".unity3d");

            {
                WWW www = WWW.LoadFromCacheOrDownload(path_of_layout, 0, 0);

                yield return www;
                // On a download error the counters are released and the coroutine ends without
                // calling on_load.
                if (www.error != null)
                {
                    Debug.LogError(www.error);
                    if (!"LayoutWaitLoadingPanel".Equals(uiLoadCfg.id))
                    {
                        LayoutWaitLoadingPanel.DecWaitCount();
                    }
                    ResManager.DecResourceLoadingCount();
                    yield break;
                }
                else
                {
                    // The async load is awaited before mainAsset is read.
                    AssetBundleRequest request = www.assetBundle.LoadAssetWithSubAssetsAsync<GameObject>(uiLoadCfg.id);
                    yield return request;

                    GameObject treeGo = www.assetBundle.mainAsset as GameObject;
                    if (null == treeGo)
                    {
                        Debug.LogError("Load Layout Failed := " + uiLoadCfg.id);
                    }

                    m_loadedAssetBundle.Add(www.assetBundle);

                    GameObject cloneGo = GameObject.Instantiate(treeGo) as GameObject;

                    if (cloneGo)
                    {
                        // Assigning transform.parent keeps the world scale, so the local scale is
                        // reset to 1 under UICameraRoot.
                        cloneGo.transform.parent = this.UIRootObject.transform;
                        cloneGo.transform.localScale = Vector3.one;
                        // Storing the clone ends any waiting loops for this id, and later
                        // LoadLayout calls run on_load at once.
                        m_resLayoutDict[uiLoadCfg.id] = cloneGo;
                    }
                }


            }







            // On the success path both counters are released before on_load runs. on_load is
            // called here even if instantiation produced no object.
            if (!"LayoutWaitLoadingPanel".Equals(uiLoadCfg.id))
            {
                LayoutWaitLoadingPanel.DecWaitCount();
            }
            ResManager.DecResourceLoadingCount();
            if (on_load != null)
                on_load();

        }
    }


}
