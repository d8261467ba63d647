/*
 * Shows a live demo of the selected skill inside a UI texture. A prefab scene is instantiated, and
 * its camera renders into a RenderTexture that the UITexture displays. OnEnable builds or reuses
 * the scene, texture and a UI entity that copies the main player's model, then plays the skill at
 * once. LateUpdate renders the camera by hand each frame. OnDisable releases the texture and hides
 * the scene and entity. The play button is hidden while a skill plays and comes back through
 * OnSkillPlayFinished.
 */
using System;
using UnityEngine;

/// <summary>
/// 职业技能表，演示图
/// </summary>

class SkillDemoShow : MonoBehaviour
{
    /// <summary>
    /// Replaced in Awake by slot 0 of the NGUIX_PrefabHolder.
    /// </summary>
    public GameObject DemoPrefab;

    public GameObject DemoPlayButton;

    public String CameraName = "Camera";

    public String EntityBirthPoint = "EntityBirthPoint";

    private UITexture m_Texture;

    private GameObject m_DemoRoot;

    private RenderTexture m_RenderTargetTexture;

    private Camera m_Camera;

    /// <summary>
    /// Every instance computes the same id, so OnEnable finds and reuses an existing entity with
    /// this id instead of creating another.
    /// </summary>
    private ulong m_EntityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_UI, (UInt32)EntityType_.EntityType_Demo);

    // Use this for initialization
    void Awake()
    {
        // A missing prefab or UITexture destroys this object, so the later methods can assume both
        // are present.
        DemoPrefab = GetComponent<NGUIX_PrefabHolder>().GetAt(0);
        if (null == DemoPrefab)
        {
            Destroy(gameObject);
            return;
        }

        m_Texture = GetComponent<UITexture>();
        if (null == m_Texture)
        {
            Destroy(gameObject);
            return;
        }

        DemoPlayButton = CoreUtility.findGameObject(gameObject, "Button");
        if (DemoPlayButton)
        {
			DemoPlayButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnDemoPlayButtonClicked));
        }
    }
    void OnEnable()
    {
        if (null == m_DemoRoot)
        {
            // The demo scene is created once and then reused across enables.
            m_DemoRoot = Instantiate(DemoPrefab) as GameObject;
            if (null == m_DemoRoot)
            {
                Destroy(gameObject);
                return;
            }
        }

        m_DemoRoot.SetActive(true);

        if (null == m_RenderTargetTexture)
        {
            // The texture matches the widget's pixel size. Because OnDisable releases and nulls
            // it, a new one is made on every enable.
            m_RenderTargetTexture = new RenderTexture(m_Texture.width, m_Texture.height, 8, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
            if (null == m_RenderTargetTexture)
            {
                m_DemoRoot.SetActive(false);
                gameObject.SetActive(false);
                return;
            }
        }

        // The camera is looked up again each enable so it can be pointed at the new texture.
        m_Camera = CoreUtility.findGameObjectComponent<Camera>(m_DemoRoot, CameraName);
        Camera camera = m_Camera;
        if (camera)
        {
            camera.targetTexture = m_RenderTargetTexture;
        }

        m_Texture.mainTexture = m_RenderTargetTexture;

        GameObject oEntity = EntityManager.Me.GetEntity( m_EntityId );
        if ( null == oEntity )
        {
            oEntity = new GameObject("SkillDemoShow");
            // The entity sits under the birth point, and both clear calls reset its transforms.
            oEntity.transform.parent = CoreUtility.findTransform(m_DemoRoot.transform, EntityBirthPoint);
            CoreUtility.clearTransform(oEntity.transform);
            CoreUtility.clearLocalTransform(oEntity.transform);
            
            EntityCreator.CreateViewEntity(oEntity, m_EntityId, false, "UIEntity");
            CoreUtility.AttachUniqueComponent<EntityBuffComponent>(oEntity);
            UIEntitySkillComponent skillComp = CoreUtility.AttachUniqueComponent<UIEntitySkillComponent>(oEntity);

			EntityUtil.PreInitEntity( oEntity );
			EntityUtil.InitEntity( oEntity );

            // Subscribed only when the entity is first created, so re-enabling does not add a
            // duplicate handler.
            skillComp.onSkillPlayFinished += OnSkillPlayFinished;

            EntityBaseComponent mainPlayerEntityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
            if (mainPlayerEntityBase)
            {
                string[] pros = new String[] {
                    "ModelName",
                    "ModelMeshName",
                    "MainWeaponName",
                };
                // Copies the model, mesh and weapon names so the demo looks like the player.
                EntityUtil.CopyProperties(skillComp, mainPlayerEntityBase, pros);
            }
        }

        oEntity.SetActive( true );

        if (DemoPlayButton)
        {
            DemoPlayButton.SetActive(true);
        }
        // Each enable starts the selected skill straight away.
        OnDemoPlayButtonClicked();
    }
    void OnDisable()
    {
        if (null != m_RenderTargetTexture)
        {
            // Frees the texture memory. The null makes the next OnEnable build a fresh one.
            m_RenderTargetTexture.Release();
            m_RenderTargetTexture = null;
        }

        if (null != m_Camera)
        {
            m_Camera.targetTexture = null;
        }

        if (null != m_DemoRoot)
        {
            m_DemoRoot.SetActive(false);
        }

        m_Texture.mainTexture = null;

        GameObject oEntity = EntityManager.Me.GetEntity( m_EntityId );
        if ( null != oEntity )
        {
            oEntity.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (m_Camera)
        {
            // Fog is switched off just for this render and then restored, so scene fog does not
            // tint the demo.
            bool bSaveFog = RenderSettings.fog;
            RenderSettings.fog = false;

            m_Camera.Render();

            RenderSettings.fog = bSaveFog;
        }
    }

    //按钮回调函数
	public void OnDemoPlayButtonClicked()
    {
        // Returns without playing when CharacterPanel.Me is absent.
        if (null == CharacterPanel.Me)
            return;

        // The level-1 row of the table supplies the skill id and a default level.
        SkillEntry skillEntry = RCD.SkillEntry( SkillPanel.Me.SelectedSkillId, 1 );
        if( null == skillEntry )
        {
            return;
        }

        if (null != DemoPlayButton)
        {
            DemoPlayButton.SetActive(false);
        }

        UIEntitySkillComponent skillComp = EntityManager.Me.GetEntityComponent<UIEntitySkillComponent>(m_EntityId);
        if (skillComp)
        {
            SkillKey key = new SkillKey();
            key.id = skillEntry.id;
            key.level = (ushort)skillEntry.Level;

            // If the player has learned the skill, the demo uses the player's level instead.
            ClientSkillData cliSkillData = MainPlayerSkillComponent.GetSkillData(skillEntry.id);
            if (null != cliSkillData)
            {
                key.level = (ushort)cliSkillData.SkillLevel;
            }

            skillComp.PlaySkill(key);

            // When no animation is reported, the button is restored at once instead of waiting for
            // onSkillPlayFinished.
            if (null == skillComp.GetAnimation() && DemoPlayButton)
            {
                DemoPlayButton.SetActive(true);
            }
        }
    }

    public void OnSkillPlayFinished()
    {
        if (DemoPlayButton)
        {
            DemoPlayButton.SetActive(true);
        }
    }
}
