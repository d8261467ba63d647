/*
 * Holds a named list of timeline actors and, through Preload, requests the resources their actions
 * will need before playback. Preload walks every action of every actor, and PreloadAction
 * dispatches on each action's runtime type. Entity creation and scene npc attachment request npc
 * models, and effect actions request their prefab list. Actions that copy or attach the main
 * player request a class-specific effect bundle through PreloadMainPlayer. Only requests are
 * issued here; nothing waits for loading to finish.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLua;

public class SDTimelineProto
{
    public static void Preload(SDTimelineProto proto)
    {
        if (proto == null)
            return;

        foreach (SD_Actor actor in proto.ActorList)
        {
            foreach (SD_Action action in actor.ActionList)
            {
                PreloadAction(action);
            }
        }
    }

    static void PreloadAction(SD_Action action)
    {
        // Checks run in this order and the first two return early; an effect action with an empty
        // prefab list falls through to the entity checks below.
        if (action is SD_Action_Entity_Create) // create sd npc
        {
            SD_Action_Entity_Create tmp = (SD_Action_Entity_Create)action;
            EntityUtil.RequestLoadNpc((int)tmp.EntityDisplayId, true, false);
            return;
        }

        if (action is SD_Action_EffectBase)
        {
            SD_Action_EffectBase effAct = (SD_Action_EffectBase)action;
            if (effAct.EffectPrefabList.Count > 0)
            {
                EffectResourceDatabase.Me.RequestResourceList(effAct.EffectPrefabList, 1000, true);
                return;
            }
        }

        if (action is SD_Action_Entity_CopyMainPlayer)
        {
            PreloadMainPlayer();
        }
        else if (action is SD_Action_Entity_AttachExist)
        {
            SD_Action_Entity_AttachExist tmp = (SD_Action_Entity_AttachExist)action;
            // For attached entities the kind is chosen by m_EntryType; NPCs and story NPCs load by
            // EntityDisplayId_forDebug, and other entry types request nothing.
            if (SceneEntryType.SceneEntry_MainPlayer == tmp.m_EntryType)
            {
                PreloadMainPlayer();
            }
            else if (SceneEntryType.SceneEntry_DragonBaby == tmp.m_EntryType)
            {
                ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "baby_lanlong");
                ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "baby_honglong");
                ResourceDatabase.Me.RequestResource(ResType.prefab_entity, "baby_lvlong");
            }
            else if (SceneEntryType.SceneEntry_NPC == tmp.m_EntryType
                || SceneEntryType.SceneEntry_StoryNpc == tmp.m_EntryType)
            {
                EntityUtil.RequestLoadNpc((int)tmp.EntityDisplayId_forDebug, true, true);
            }
        }
        else if (action is SD_Action_Entity_AttachSceneNpc)
        {
            SD_Action_Entity_AttachSceneNpc tmp = (SD_Action_Entity_AttachSceneNpc)action;
            EntityUtil.RequestLoadNpc((int)tmp.EntityDisplayId, true, true);
        }
    }

    static void PreloadMainPlayer()
    {
        MainPlayerBaseComponent player = EntityManager.Me.GetPlayerComponent<MainPlayerBaseComponent>();
        if (null == player) 
            return;

        // Role_Num is the fallback when no role value is stored, and it, like any role other than
        // the two checked below, requests no bundle.
        Role role = player.GetValueT<Role>("Role", Role.Role_Num);
        if (Role.Role_Warrior == role)
        {
            EffectResourceDatabase.Me.RequestAssetBundle("JianShiNanEff", true);
        }
        else if (Role.Role_Rabbi == role)
        {
            EffectResourceDatabase.Me.RequestAssetBundle("FaShiNvEff", true);
        }
    }

    private string m_Name = "";
    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    // 使用同一批Timeline数据的Actor
    public List<SD_Actor> ActorList = new List<SD_Actor>();
}
