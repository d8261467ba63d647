/*
 * Builds game entities by attaching a fixed set of components to a caller-supplied GameObject,
 * with one static creator per entity kind: monster NPC, story NPC, player, robot player, main
 * player, role-selection preview, dart-like entity, instance drop chest, SD actor and baby dragon.
 * Every creator first calls AddCommonComponent, which tags the object, moves it to the Entity
 * layer and stores the entity id, then adds its kind-specific components in a fixed order. Unity
 * runs Awake and OnEnable as each component is added to an active object, so that order decides
 * which components already exist when a later one initialises. Only the robot and main-player
 * creators activate the object themselves; the others leave activation to the caller.
 */
using UnityEngine;

public static class EntityCreator
{
    //实体固定尺寸
    public const float ENTITY_HEIGHT = 1.8f;            //实体碰撞体高度
    public const float ENTITY_RADIUS = 0.4f;              //实体碰撞体半径

    //增加通用组件
    public static void AddCommonComponent(GameObject entity,ulong entityId)
    {
        // The Entity tag and the Entity layer must both be defined in the project settings: Unity
        // throws on an unknown tag, and NameToLayer returns -1 for an unknown layer name.
        entity.tag = "Entity";
        entity.layer = LayerMask.NameToLayer("Entity");
        // These three components are enabled explicitly; the kind-specific components that the
        // creators add afterwards keep whatever enabled state AddComponent gives them.
        entity.AddComponent<EntityPropertyContainer>().enabled = true;
        entity.AddComponent<EntityEventComponent>().enabled = true;
        entity.AddComponent<SDEntityTargetEffect>().enabled = true;
        // On an active object, Unity calls Awake and OnEnable inside AddComponent, so
        // EntityBaseComponent's own initialisation runs before set_entityid below; that code can
        // rely on the id only if the object was passed in inactive.
        EntityBaseComponent base_component = entity.AddComponent<EntityBaseComponent>();
        base_component.set_entityid(entityId);
        base_component.enabled = true;   
    }

    public static void AttachBoundCollider(GameObject entity, float height, float radius, float h_offset)
    {
    }

    //创建 怪物（孵化下来的蛋）---------------------------------------------------
    public static void CreateNpc(GameObject npc, ulong entityId)
    {
        // The common components go first, so they already exist when each NPC component below
        // initialises.
        AddCommonComponent(npc, entityId);
        AttachBoundCollider(npc, ENTITY_HEIGHT, ENTITY_RADIUS, 0);
        npc.AddComponent<NpcBaseComponent>();
        npc.AddComponent<EntityAvatarComponent>();
        npc.AddComponent<EntityBodyLevelController>();              //增加身体挂点控制器
        npc.AddComponent<AnimationEventTrigger>();
        npc.AddComponent<EntityEffectComponent>();
        // The death display, spell, buff, sub-skill and organ collision components are what this
        // combat NPC has beyond the story NPC built by CreateStroyNpc.
        npc.AddComponent<EntityDeathExhibitComponent>();
        npc.AddComponent<EntitySpellComponent>();                   //增加实体施法组件
        npc.AddComponent<EntityHeadComponent>();                    //增加实体头衔
        npc.AddComponent<EntityTransComponent>();                   //增加转向组件
        npc.AddComponent<NpcMoveComponent>();              //NPC移动组件
        npc.AddComponent<EntityBuffComponent>();
        npc.AddComponent<NpcExhibitEffectComponent>();
        npc.AddComponent<EntitySubSkillComponent>();                //增加实体子弹特效组件
        npc.AddComponent<OrganCollisionComponent>();
    }

    //创建 剧情NPC（不追击）
    public static void CreateStroyNpc(GameObject npc, ulong entityId)
    {
        // Uses the same base, avatar, body, animation, effect, head, turning and move components
        // as CreateNpc, but without the death display, spell, buff, sub-skill or organ collision
        // components; a story-dialogue component and a NavMesh obstacle are added instead.
        AddCommonComponent(npc, entityId);
        AttachBoundCollider(npc, ENTITY_HEIGHT, ENTITY_RADIUS, 0);
        npc.AddComponent<NpcBaseComponent>();
        npc.AddComponent<EntityAvatarComponent>();
        npc.AddComponent<EntityBodyLevelController>();              //增加身体挂点控制器
        npc.AddComponent<AnimationEventTrigger>();
        npc.AddComponent<EntityEffectComponent>();
        npc.AddComponent<EntityHeadComponent>();                    //增加实体头衔
        npc.AddComponent<EntityTransComponent>();                   //增加转向组件
        npc.AddComponent<NpcMoveComponent>();                       //NPC移动组件
        npc.AddComponent<NpcExhibitEffectComponent>();
        npc.AddComponent<NpcStorySayingComponent>();                //剧情说话组件
        // The obstacle carves a hole in the NavMesh so that navigating agents path around this
        // NPC; with carveOnlyStationary false, the carve keeps updating while the NPC moves, not
        // only after it stops.
        NavMeshObstacle obs = npc.AddComponent<NavMeshObstacle>();
        obs.shape = NavMeshObstacleShape.Capsule;
        // The capsule has a 0.5 radius and a 4.0 height in the obstacle's local space, larger than
        // the 0.4 by 1.8 entity size, so agents stay farther away than the body alone would
        // require.
        obs.radius = 0.5f;
        obs.height = 4.0f;
        obs.enabled = true;
        obs.carveOnlyStationary = false;
        obs.carving = true;
    }

    //创建 军人 玩家------------------------------------------------------------
    public static void CreatePlayer(GameObject player, ulong entityId)
    {
        //增加通用组件
        AddCommonComponent(player, entityId);
        AttachBoundCollider(player, ENTITY_HEIGHT, ENTITY_RADIUS, 0);

        //增加实体逻辑组件
        player.AddComponent<PlayerBaseComponent>();
        // Uses the shared EntityTransComponent and PlayerMoveComponent rather than the main
        // player's own variants, and adds no input, camera or client-prediction components.
        player.AddComponent<EntityAvatarComponent>();
        player.AddComponent<EntityBodyLevelController>();           //增加身体挂点控制器
        player.AddComponent<EntityEffectComponent>();
        player.AddComponent<EntityDeathExhibitComponent>();
        player.AddComponent<EntitySpellComponent>();                //增加实体关注目标组件
        player.AddComponent<AnimationEventTrigger>();
        player.AddComponent<EntityHeadComponent>();                 //增加实体头衔
        player.AddComponent<EntityTransComponent>();                //增加转向组件
        player.AddComponent<PlayerWeaponComponent>();               //增加玩家持械
        player.AddComponent<EntitySubSkillComponent>();             //增加实体子弹特效组件
        player.AddComponent<PlayerMoveComponent>();                 //增加玩家移动组件
        player.AddComponent<EntityBuffComponent>();
        player.AddComponent<PlayerDragonSoulTransComponent>();
    }

    //创建 机器人玩家
    public static void CreateRobotPlayer(GameObject player, ulong entityId)
    {
        //增加通用组件
        AddCommonComponent(player, entityId);
        AttachBoundCollider(player, ENTITY_HEIGHT, ENTITY_RADIUS, 0);

        //增加实体逻辑组件
        player.AddComponent<RobotPlayerBaseComponent>();
        // Adds every component that CreatePlayer adds, with RobotPlayerBaseComponent in place of
        // PlayerBaseComponent, plus skill, auto-fight and dragon-soul management controllers and
        // the client-prediction, enemy and server-logic group further down.
        player.AddComponent<EntityAvatarComponent>();
        player.AddComponent<EntityBodyLevelController>();           //增加身体挂点控制器
        player.AddComponent<EntityEffectComponent>();
        player.AddComponent<EntityDeathExhibitComponent>();
        player.AddComponent<EntitySpellComponent>();                //增加实体关注目标组件
        player.AddComponent<AnimationEventTrigger>();
        player.AddComponent<EntityHeadComponent>();                 //增加实体头衔
        player.AddComponent<EntityTransComponent>();                //增加转向组件
        player.AddComponent<PlayerWeaponComponent>();               //增加玩家持械
        player.AddComponent<EntitySubSkillComponent>();             //增加实体子弹特效组件
        player.AddComponent<PlayerMoveComponent>();                 //增加玩家移动组件
        player.AddComponent<RobotPlayerSkillComponent>();           //机器人角色技能控制器
        player.AddComponent<EntityBuffComponent>();
        player.AddComponent<PlayerDragonSoulTransComponent>();
        player.AddComponent<PlayerAutoFightComponent>();            //机器人角色逻辑控制器

        //机器人角色龙魂管理控制器
        player.AddComponent<RobotDragonSoulManageComponent>();

        //客户端预测相关组件
        player.AddComponent<EntityClientBuffStatusContainer>();     ///-- 实体客户端Buff表现容器
        player.AddComponent<EntityClientSkillController>();         ///-- 实体客户端技能管理容器
        player.AddComponent<EntityClientDamageComponent>();     ///-- 实体客户端伤害管理容器
        player.AddComponent<GamePlayerDragonSoulComponent>();       ///-- 龙魂管理容器

        player.AddComponent<EntityEnemyManagerComponent>();         ///-- 实体敌人管理器
        player.AddComponent<EntityPlayerServerLogicComponent>();    ///-- 玩家服务器端逻辑管理器

        // Activation comes last: if the caller passed an inactive object, Awake for every
        // component added above is deferred to this call, so each one initialises with the full
        // set already present.
        player.SetActive(true);
    }

    //创建 主玩家
    public static void CreateMainPlayer(GameObject main_player, ulong entityId)
    {
        //增加通用组件
        AddCommonComponent(main_player, entityId);
        AttachBoundCollider(main_player, ENTITY_HEIGHT, ENTITY_RADIUS, 0);

        //增加实体逻辑组件
        main_player.AddComponent<MainPlayerBaseComponent>();
        // The main player swaps in MainPlayerTransComponent and MainPlayerMoveComponent for the
        // shared turning and move components, and adds its camera and input controllers ahead of
        // movement.
        main_player.AddComponent<EntityAvatarComponent>();
        main_player.AddComponent<EntityBodyLevelController>();      //增加身体挂点控制器
        main_player.AddComponent<AnimationEventTrigger>();
        main_player.AddComponent<MainPlayerCameraController>();
        main_player.AddComponent<MainPlayerInputComponent>();
        main_player.AddComponent<MainPlayerTransComponent>();       //增加转向组件
        main_player.AddComponent<MainPlayerMoveComponent>();        //增加玩家移动组件
        main_player.AddComponent<PlayerWeaponComponent>();          //增加玩家持械
        main_player.AddComponent<EntityEffectComponent>();          //增加实体效果组件
        main_player.AddComponent<EntityDeathExhibitComponent>();
        main_player.AddComponent<EntitySpellComponent>();           //增加实体关注目标组件
        main_player.AddComponent<EntitySubSkillComponent>();        //增加实体子弹特效组件
        main_player.AddComponent<MainPlayerSkillComponent>();       //增加技能组件
        main_player.AddComponent<EntityBuffComponent>();            //增加实体Buff状态组件
        main_player.AddComponent<MainPlayerLogicEffectComponent>(); //增加玩家逻辑表现组件
        main_player.AddComponent<MainPlayerInstanceInfoComponent>();//增加主玩家副本状态信息组件
        main_player.AddComponent<PlayerDragonSoulTransComponent>();
        main_player.AddComponent<MainPlayerInviteComponent>();
        main_player.AddComponent<EntityHeadComponent>();                    //增加实体头衔
        main_player.AddComponent<MainPlayerHpComponent>();                  //增加玩家血
        //增加玩家逻辑组件
        main_player.AddComponent<MainPlayerLogicComponent>();
        // The main-player logic, auto-fight and data-set components follow the display components;
        // the six client-prediction, dragon-soul, enemy and server-logic components below are the
        // same ones the robot player gets.
        main_player.AddComponent<MainPlayerAutoFightComponent>();         //增加主玩家战斗组件
        main_player.AddComponent<MainPlayerLogicDataSetComponent>();

        //客户端预测相关组件
        main_player.AddComponent<EntityClientBuffStatusContainer>();        ///-- 实体客户端Buff表现容器
        main_player.AddComponent<EntityClientSkillController>();            ///-- 实体客户端技能管理容器
        main_player.AddComponent<EntityClientDamageComponent>();        ///-- 实体客户端伤害管理容器
        //增加龙魂容器
        main_player.AddComponent<GamePlayerDragonSoulComponent>();          ///-- 龙魂管理容器

        main_player.AddComponent<EntityEnemyManagerComponent>();            ///-- 实体敌人管理器
        main_player.AddComponent<EntityPlayerServerLogicComponent>();       ///-- 玩家服务器端逻辑管理器

        //增加个人副本目标组件
        main_player.AddComponent<MainPlayerPersionalInstanceComponent>();

        // As with the robot player, the object is activated only after every component, including
        // the personal instance component, has been added.
        main_player.SetActive(true);
    }

    //创建角色选择界面实体
    public static void CreateViewEntity(GameObject ui_entity, ulong entityId, bool is_npc, string layerDef)
    {
        // The role-selection preview gets no AttachBoundCollider call and no move, turning, head,
        // buff or death components, only avatar, body, animation, effect, spell and sub-skill
        // components on top of the chosen base.
        AddCommonComponent(ui_entity, entityId);
        // With is_npc set, the NPC base and its display-effect component are used; otherwise the
        // player base is used with the weapon and dragon-soul turning components.
        if (is_npc)
        {
            ui_entity.AddComponent<NpcBaseComponent>();
            ui_entity.AddComponent<NpcExhibitEffectComponent>();
        }
        else
        {
            ui_entity.AddComponent<PlayerBaseComponent>();
            ui_entity.AddComponent<PlayerWeaponComponent>();
            ui_entity.AddComponent<PlayerDragonSoulTransComponent>();
        }
        ui_entity.AddComponent<EntityAvatarComponent>();
        ui_entity.AddComponent<EntityBodyLevelController>();      //增加身体挂点控制器
        ui_entity.AddComponent<AnimationEventTrigger>();
        ui_entity.AddComponent<EntityEffectComponent>();          //增加实体效果组件
        ui_entity.AddComponent<EntitySpellComponent>();           //增加实体关注目标组件
        // The layer change below runs after AddCommonComponent has set the Entity layer, so
        // layerDef must name a defined layer; NameToLayer returns -1 for an unknown name.
        ui_entity.AddComponent<EntitySubSkillComponent>();        //增加实体子弹特效组件

        //设置层次
        CoreUtility.setGameObject_layer(ui_entity.transform, LayerMask.NameToLayer(layerDef));
    }

    //创建 手里剑类型实体-------------------------------------------------------
    public static void CreateDartLikeEntity(GameObject entity,ulong entityid,ushort dart_id)
    {
        // Dart-like entities get only the common set plus base, spell, buff, effect and turning
        // components, with no avatar, body, animation or AttachBoundCollider setup.
        EntityCreator.AddCommonComponent(entity, entityid);     //增加通用组件
        entity.AddComponent<DartLikeBaseComponent>();           //增加手里剑类型逻辑组件
        entity.AddComponent<EntitySpellComponent>();            //增加实体关注目标组件
        entity.AddComponent<EntityBuffComponent>();             //增加实体Buff状态组件
        entity.AddComponent<EntityEffectComponent>();           //增加实体效果组件
        entity.AddComponent<EntityTransComponent>();            //增加实体转向组件
    }

    //躲避副本中的掉落物宝箱
    public static InstanceLostItemBaseComponent CreateInstanceNpcLost(GameObject entity,ulong entity_id)
    {
        // The drop chest uses the NPC base with avatar, head and display effects, but gets no
        // move, spell or buff components.
        AddCommonComponent(entity, entity_id);
        entity.AddComponent<NpcBaseComponent>();
        entity.AddComponent<EntityAvatarComponent>();
        entity.AddComponent<EntityBodyLevelController>();
        entity.AddComponent<EntityHeadComponent>();
        entity.AddComponent<AnimationEventTrigger>();
        entity.AddComponent<EntityEffectComponent>();
        entity.AddComponent<NpcExhibitEffectComponent>();
        entity.AddComponent<EntitySubSkillComponent>();

        // The lost-item component is returned so the caller can configure it directly, without a
        // GetComponent lookup.
        InstanceLostItemBaseComponent lost_item = entity.AddComponent<InstanceLostItemBaseComponent>();

        return lost_item;
    }

    //创建SD角色基础组件
    public static void CreateSDActorEntity(GameObject entity, ulong entity_id, bool is_player)
    {
        AddCommonComponent(entity, entity_id);
        // Here the client buff-status and skill containers are added before the base component,
        // unlike in the robot and main-player creators where they come near the end, so they
        // already exist when the base initialises on an active object.
        entity.AddComponent<EntityClientBuffStatusContainer>();
        entity.AddComponent<EntityClientSkillController>();
        if (is_player) 
        {
            entity.AddComponent<PlayerBaseComponent>();
            entity.AddComponent<PlayerWeaponComponent>();
        }
        else 
        {
            entity.AddComponent<NpcBaseComponent>();
            entity.AddComponent<NpcExhibitEffectComponent>();
        }
        entity.AddComponent<EntityAvatarComponent>();
        entity.AddComponent<EntityBodyLevelController>();
        entity.AddComponent<EntityHeadComponent>();
        entity.AddComponent<AnimationEventTrigger>();
        // Uses SDActorTransComponent instead of EntityTransComponent, and no move component is
        // added.
        entity.AddComponent<SDActorTransComponent>();
        entity.AddComponent<EntityEffectComponent>();
        entity.AddComponent<EntityDeathExhibitComponent>();
        entity.AddComponent<EntitySpellComponent>();
        entity.AddComponent<EntityBuffComponent>();
    }

    //创建小龙
    public static void CreateDragonBaby(GameObject entity,ulong entity_id)
    {
        // The baby dragon gets its own base and move components and the display basics, but no
        // head, buff or turning components and no AttachBoundCollider call.
        AddCommonComponent(entity, entity_id);
        entity.AddComponent<DragonBabyBaseComponent>();
        entity.AddComponent<DragonBabyMoveComponent>();
        entity.AddComponent<EntityAvatarComponent>();
        entity.AddComponent<EntityBodyLevelController>();
        entity.AddComponent<AnimationEventTrigger>();
        entity.AddComponent<EntityEffectComponent>();
        entity.AddComponent<EntitySpellComponent>();
    }
}
