/*
 * Sets up a root object that lasts for the whole session and a separate persistent hierarchy for
 * entities. Build marks the given object DontDestroyOnLoad, attaches core manager components to
 * it, then looks up named children and adds components only to those that exist. BuildEntity
 * creates an "Entity" root with Player, Npc, UIEntity and DragonBaby children, plus a separate
 * "SceneEffectRoot". BuildSafe runs Build and then BuildEntity inside one try block.
 */
using UnityEngine;
using System.Diagnostics;



public static class BuildMainObject
{    
    /// <summary>
    /// An exception from Build is logged and BuildEntity is then skipped, so the entity hierarchy
    /// exists only when Build completed.
    /// </summary>
    public static void BuildSafe(GameObject mainObject){
        try{            
            Build(mainObject);
            BuildEntity();
        }catch(System.Exception e){
            UnityEngine.Debug.LogException(e);
        }
    }
    
    public static void Build(GameObject mainObject)
    {
        // Persistence is set first, so every component attached below survives scene loads along
        // with this object.
        GameObject.DontDestroyOnLoad(mainObject);
        
        CoreUtility.AttachUniqueComponent<BackgroundWorker>(mainObject);
        
        CoreUtility.AttachUniqueComponent<ResourceLoader>(mainObject);
        
        CoreUtility.AttachUniqueComponent<SceneLoader>(mainObject);
        
        GameObject uiRootPanel = CoreUtility.findGameObject(mainObject, "UIRootPanel");
        // Unity's Object-to-bool conversion is false for a missing object, so PanelManager is
        // added only when a "UIRootPanel" child is found.
        if (uiRootPanel)
            CoreUtility.AttachUniqueComponent<PanelManager>(uiRootPanel);
        
        CoreUtility.AttachUniqueComponent<HandlerManager>(mainObject);
        
        {                        
            GameObject go = CoreUtility.findGameObject(mainObject, "ShadowPlane");
            // Each named child from here on is optional; when the lookup finds nothing, that block
            // adds no component.
            if (go) {            
                EntityShadowManager shadowManager = go.AddComponent<EntityShadowManager>();                
            }
        }
        
        {
            
            GameObject go = CoreUtility.findGameObject(mainObject, "OperaShadowPlane");
            if (go) {            
                SDOperaEntityShadowManager shadowManager = go.AddComponent<SDOperaEntityShadowManager>();                
            }
        }
        
        {
            GameObject go = CoreUtility.findGameObject(mainObject, "EasyTouch");
            if (go) {
                
                //ET初始化了他自己
                EasyTouch easyTouch = go.AddComponent<EasyTouch>();    
                
                EasyTouchEventListener listener = go.AddComponent<EasyTouchEventListener>();               
            }
        }

        {
            GameObject go = CoreUtility.findGameObject(mainObject, "GameSet");
            if (go) {
                
                //初始化视频画面品质管理器
                VideoQualityManager vm = go.AddComponent<VideoQualityManager>();
                
                //初始化声音设置管理器
                SoundSetManager sound = go.AddComponent<SoundSetManager>();
            }
        }

        {
            GameObject go = CoreUtility.findGameObject(mainObject, "CameraRoot");
            if (go) {
                
                //初始化摄像机系统
                SDCameraSystem cam_system = go.AddComponent<SDCameraSystem>();
                // The camera system's root is the CameraRoot object itself, and the real camera is
                // searched for below it under the name "MainCamera".
                cam_system.m_CameraRoot = go.transform;
                
                //找到挂载摄像机
                cam_system.m_RealCamera = CoreUtility.findGameObjectComponent<Camera>(go, "MainCamera");
            }
        }
    }
    
    public static void BuildEntity()
    {
        //!  实体相关的节点
        GameObject entityGo = new GameObject("Entity");  
        // Only the "Entity" root is marked persistent; the four children parented below survive
        // scene loads because they hang under it.
        GameObject.DontDestroyOnLoad(entityGo);    
        {                
            GameObject playerGo = new GameObject("Player");                
            playerGo.transform.parent = entityGo.transform;                
            
            GameObject npcEntityGo = new GameObject("Npc");                
            npcEntityGo.transform.parent = entityGo.transform;                
            
            GameObject uiEntityGo = new GameObject("UIEntity");                
            uiEntityGo.transform.parent = entityGo.transform;                
            
            GameObject dbGo = new GameObject("DragonBaby");                
            dbGo.transform.parent = entityGo.transform;            
        }
        
        GameObject effectRoot = new GameObject("SceneEffectRoot");
        // The effect root is a second persistent root, kept outside the Entity hierarchy.
        GameObject.DontDestroyOnLoad(effectRoot);  
        
        Shader.Find("ObbeLia/ObbeLiaViewTexture");
    }
}
