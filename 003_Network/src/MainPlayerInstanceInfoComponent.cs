/*
 * Keeps per-instance scores from server messages and, when the player enters the run handler,
 * spawns story NPCs for the current map whose talk content depends on those scores. OnInit
 * registers two network handlers: one takes the full list and fills InstanceAreaInfo scores, the
 * other updates a single newly opened instance. On RunHandler_Enter, if no instance data has
 * arrived yet, m_need_add_story_npc defers spawning until the full list is parsed. AddStoryNpc
 * walks the scene's NPC set as a coroutine, picks a talk content for each story NPC with
 * CheckNpcInstanceInfo, and creates each one with an entity ID from a counter. Shutdown
 * unregisters the handlers and clears all scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obj = UtilPropertyObject;
using System;
using Network;

class MainPlayerInstanceInfoComponent : EntityComponent
{
    public override void OnInit()
    {
        m_need_add_story_npc = 0;
        // The counter restarts at each init, so story NPC entity IDs begin at 1001, because
        // createNewStoryNpc increments the counter before using it.
        m_StoryNpcIdInc = NPC_INSTANCE_ID_BEGIN;

        Awake();

        RegParseFun(true);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Enter, new UtilEventHandler(OnRunHandlerEnter));
    }

    public override void OnShutDown()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.RunHandler_Enter, new UtilEventHandler(OnRunHandlerEnter));
        RegParseFun(false);
        TSingleton<InstanceAreaInfo>.Me.ClearAllScroe();
    }

    private void RegParseFun(bool isRegister)
    {
        if (isRegister)
        {
            Network.Message.RegisterCommandHandler(ParseSetAllInstanceInfo, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_LIST_CLIENTCMD_CS);
            Network.Message.RegisterCommandHandler(ParseSetInstanceInfo, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_OPENNEW_CLIENTCMD_S);
        }
        else
        {
            Network.Message.UnRegisterCommandHandler(ParseSetAllInstanceInfo, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_LIST_CLIENTCMD_CS);
            Network.Message.UnRegisterCommandHandler(ParseSetInstanceInfo, ClientCmdFirstNumber.INSTANCE_CLIENTCMD, instance_command.INSTANCE_OPENNEW_CLIENTCMD_S);
        }
    }

    private void ParseSetAllInstanceInfo(Network.Message msg)
    {
        InstanceListClientCmd instance_list;
        instance_list = new InstanceListClientCmd();
        instance_list.ReadFromMessage(msg);

        InstanceAreaInfo instance_area_info = TSingleton<InstanceAreaInfo>.Me;
        // Entries whose ID has no InstanceEntry config are skipped; scores for the rest are stored
        // by ID.
        for (int i = 0; i < instance_list.num; i++)
        {
            InstanceEntry instance_entry = RCD.InstanceEntry((ushort)instance_list.data[i].id);
            if (null == instance_entry)
            {
                continue;
            }
            instance_area_info.InstanceAreaItem[(ushort)instance_list.data[i].id].score = (Score)instance_list.data[i].score;
        }

        // Runs the spawn that CheckAddStoryNpc deferred when the run handler was entered before
        // any instance data existed.
        if (1 == m_need_add_story_npc)
        {
            StartCoroutine(AddStoryNpc());
        }
    }

    private void ParseSetInstanceInfo(Network.Message msg)
    {
        InstanceAreaInfo instance_area_info = TSingleton<InstanceAreaInfo>.Me;
        InstanceOpenNewClientCmd openInstanceInfo2;
        openInstanceInfo2 = new InstanceOpenNewClientCmd();
        msg.ReadStruct<InstanceOpenNewClientCmd>(ref openInstanceInfo2);

        InstanceEntry instance_entry = RCD.InstanceEntry((ushort)openInstanceInfo2.data.id);
        if (null == instance_entry)
        {
            return;
        }

        // This update only tracks type 1 entries that are not hidden.
        if (1 != instance_entry.Type || 1 == instance_entry.IsHide)
        {
            return;
        }

        // A stored score of 0 turning nonzero counts as the first clear and raises
        // OnSingleInsFirstPass with the instance ID before the score is overwritten.
        if (0 == instance_area_info.InstanceAreaItem[(ushort)openInstanceInfo2.data.id].score
            && 0 != openInstanceInfo2.data.score)
        {
            UtilGlobalEvent._TriggerEvent(GlobalEvent.OnSingleInsFirstPass, openInstanceInfo2.data.id);
        }
        instance_area_info.InstanceAreaItem[(ushort)openInstanceInfo2.data.id].score = (Score)openInstanceInfo2.data.score;
    }

    private void OnRunHandlerEnter(object arg)
    {
        CheckAddStoryNpc();
    }

    private void CheckAddStoryNpc()
    {
        // With no instance entries yet, no talk content can be chosen, so the request is
        // remembered and replayed from ParseSetAllInstanceInfo.
        if (TSingleton<InstanceAreaInfo>.Me.InstanceAreaItem.Count <= 0)
        {
            m_need_add_story_npc = 1;
            return;
        }

        StartCoroutine(AddStoryNpc());
    }

    IEnumerator AddStoryNpc()
    {
        // Clearing the flag first stops a later full list from starting a second spawn for the
        // same request.
        m_need_add_story_npc = 0;

        uint map_id = GetValueT<uint>("MapID", 0);
        SceneConfig scene_config = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)map_id);
        if (null == scene_config || scene_config.NpcSet.Count <= 0)
        {
            yield break;
        }

        InstanceAreaInfo instance_area_info = TSingleton<InstanceAreaInfo>.Me;
        foreach (NpcDef npc in scene_config.NpcSet)
        {
            // Checked on every iteration because the coroutine spans frames; leaving the rest map
            // field stops the remaining spawns, and OnStoryNpcLoaded is still raised.
            if (MapFieldType.Rest != RunHandler.CurrentMapFieldType)
            {
                break;
            }

            // Only NPCs configured as story NPCs that have at least one talk content are
            // considered.
            NpcProperty npc_property = RCD.NpcProperty(npc.id);
            if (null == npc_property || (int)(NPC_TYPE.TYPE_STORY_NPC) != npc_property.Type)
            {
                continue;
            }

            List<NpcTalkContent> talk_contents = RCD.NpcTalkContentByNpcId((uint)npc.id);
            if (talk_contents.Count <= 0)
            {
                continue;
            }

            NpcTalkContent talk_content = CheckNpcInstanceInfo(npc_property, talk_contents, map_id, instance_area_info);
            // A Visible value of 0 suppresses the NPC entirely.
            if(null == talk_content || 0 == talk_content.Visible)
            {
                continue;
            }

            createNewStoryNpc(npc_property, talk_content, npc);
            // Spawns are spaced 0.1 s apart, one per step.
            yield return new WaitForSeconds(0.1f);
        }

        // 主城加载剧情NPC完毕
        UtilGlobalEvent._TriggerEvent(GlobalEvent.OnStoryNpcLoaded, null);
    }

    /// <summary>
    /// Picks an NPC's talk content from instance progress. An InstanceList entry of 0 makes the
    /// content eligible, and so does a listed instance with a nonzero score. A listed, uncleared
    /// instance whose entry includes this map returns that content at once if its Visible is 2.
    /// Unknown instances are skipped. Among eligible contents, the last one wins. Example: content
    /// A with [0] and content B with [12], where instance 12 is cleared, makes both eligible, so B
    /// is returned.
    /// </summary>
    private NpcTalkContent CheckNpcInstanceInfo(NpcProperty npc_property, List<NpcTalkContent> talk_contents, uint mapId, InstanceAreaInfo instanceAreaInfo)
    {
        List<uint> id_list = new List<uint>();
        foreach (NpcTalkContent talk_content in talk_contents)
        {
            int instance_id = -1;
            foreach (int i in talk_content.InstanceList)
            {
                if (0 == i)
                {
                    instance_id = 0;
                }
                else
                {
                    InstanceInfo instanceInfo = instanceAreaInfo.GetInstanceInfo((ushort)i);
                    if (null == instanceInfo)
                    {
                        continue;
                    }
                    InstanceEntry instanceEntry = RCD.InstanceEntry(instanceInfo.id);
                    if (null == instanceEntry)
                    {
                        continue;
                    }

                    if (0 == instanceInfo.score)
                    {
                        if(2 == talk_content.Visible && instanceEntry.MapIdList.Contains(mapId))
                        {
                            return talk_content;
                        }
                    }
                    else
                    {
                        instance_id = i;
                    }
                }
            }

            if (instance_id >= 0)
            {
                id_list.Add(talk_content.Id);
            }   
        }

        if(id_list.Count <= 0)
        {
            return null;
        }
        // Fetches the chosen content again by ID rather than returning the list element.
        return RCD.NpcTalkContent(id_list[id_list.Count - 1]);
    }

    private void createNewStoryNpc(NpcProperty npc_property, NpcTalkContent talk_content, NpcDef npc)
    {
        m_StoryNpcIdInc++;
        ulong entityID = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_StoryNpc, m_StoryNpcIdInc);

        // Reuses a cached story NPC object that has NpcStorySayingComponent when one is available,
        // giving it the new ID; otherwise builds a fresh object.
        GameObject storyNpc = EntityComponentCache.FetchEntity(SceneEntryType.SceneEntry_StoryNpc, typeof(NpcStorySayingComponent));
        if (null == storyNpc)
        {
            storyNpc = new GameObject();
            EntityCreator.CreateStroyNpc(storyNpc, entityID);
        }
        else
        {
            var stroyNpc1 = storyNpc.GetComponent<EntityBaseComponent>();
            stroyNpc1.set_entityid(entityID);
        }

        storyNpc.name = "StoryNpc_" + npc.id;

        storyNpc.transform.parent = Util.NpcRoot.transform;

        EntityUtil.PreInitEntity(storyNpc);

        NpcStorySayingComponent storySaying = CoreUtility.AttachUniqueComponent<NpcStorySayingComponent>(storyNpc);
        storySaying.SetTalkContentId((int)talk_content.Id);

        List<Vector3> patrol_points = new List<Vector3>();
        // The patrol string is parsed into points; the NPC starts at its configured position and
        // direction.
        PatrolPath.parse_partol_list(patrol_points, npc.patrol);
        storySaying.SetPartolPath(npc.XYZ, patrol_points, npc.dir);

        storySaying.SetValueT<string>("EntityName", npc_property.Name);
        storySaying.SetValueT<uint>("LogicID", (uint)npc.id);
        storySaying.SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(npc_property.Speed));

        // Story NPCs get a fixed HP and MaxHP of 100 and the animal country.
        storySaying.SetValueT<uint>("HP", NPC_HP);
        storySaying.SetValueT<uint>("MaxHP", NPC_HP);
        storySaying.SetValueT<Country>("Country", Country.Country_Animal);

        // InitEntity runs last, after all properties and the patrol path are set.
        EntityUtil.InitEntity(storyNpc);
    }

	#region member
    private const uint NPC_INSTANCE_ID_BEGIN = 1000;
    private const uint NPC_HP = 100;

    /// <summary>
    /// 1 means a spawn is pending until the full instance list arrives; 0 otherwise.
    /// </summary>
    private int m_need_add_story_npc;
    private uint m_StoryNpcIdInc = NPC_INSTANCE_ID_BEGIN;
	#endregion
}
