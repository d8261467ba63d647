/*
 * Shows a clickable talk icon when the main player stands near an NPC that can talk to them. The
 * candidate list is rebuilt on the OnStoryNpcLoaded event and emptied on RunHandler_Leave. Both
 * events are registered in Awake and unregistered in OnDestroy. Each LateUpdate picks an in-range
 * NPC from the list and turns the sprite and collider on or off. OnClick starts that NPC's talk.
 */
using UnityEngine;
using System.Collections.Generic;

//  UI附近NPC可对话组件

public class UINearNpcTalkComponent : MonoBehaviour {

    [System.NonSerialized]
    public List<ulong> m_NearNpcIds = new List<ulong>();
    private ulong m_NearestNpcId;

    void Awake()
    {
        UtilGlobalEvent._RegisterEvent(GlobalEvent.OnStoryNpcLoaded, OnStoryNpcLoaded);
        UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Leave, OnRunHandlerLeave);

        // Runs a first scan so NPCs that already exist are picked up.
        OnStoryNpcLoaded(null);
    }

    void OnDestroy()
    {
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.OnStoryNpcLoaded, OnStoryNpcLoaded);
        UtilGlobalEvent._UnregisterEvent(GlobalEvent.RunHandler_Leave, OnRunHandlerLeave);
    }

    void OnStoryNpcLoaded(System.Object arg)
    {
        m_NearNpcIds.Clear();

        // Only entities whose NpcStorySayingComponent reports CanTalkWithMainPlayer are kept.
        EntityManager.Me.ForeachEntities(delegate(EntityComponent entity){
            NpcStorySayingComponent npcComp = entity.GetComponent<NpcStorySayingComponent>();
            if (npcComp && npcComp.CanTalkWithMainPlayer())
                m_NearNpcIds.Add(entity.EntityID);
            return true;
        });

        // The icon stays hidden until LateUpdate finds an NPC in range.
        GetComponent<UISprite>().enabled = false;

        GetComponent<UISprite>().enabled = false;
    }

    void OnRunHandlerLeave(System.Object arg)
    {
        m_NearNpcIds.Clear();
    }

    void LateUpdate()
    {
        // Reset every frame so a click never targets an NPC from an earlier frame.
        m_NearestNpcId = 0;

        if (m_NearNpcIds.Count <= 0)
        {
            GetComponent<UISprite>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
            return;
        }

        Vector3 v1 = EntityUtil.GetEntityPosition(EntityManager.Me.GetPlayerId());

        foreach (ulong id in m_NearNpcIds)
        {
            Vector3 v2 = EntityUtil.GetEntityPosition(id);
            // The last listed NPC within 2 units wins, not the closest. With A at 0.5 and B at
            // 1.5, listed in that order, B is chosen.
            if (Vector3.Distance(v1, v2) < 2f)
            {
                m_NearestNpcId = id;
            }
        }

        // An id of 0 means no NPC is in range, which hides the icon and blocks clicks.
        GetComponent<UISprite>().enabled = (0 != m_NearestNpcId);
        GetComponent<BoxCollider>().enabled = (0 != m_NearestNpcId);
    }

    public void OnClick()
    {
        if (0 == m_NearestNpcId)
            return ;

        NpcStorySayingComponent comp = EntityManager.Me.GetEntityComponent<NpcStorySayingComponent>(m_NearestNpcId);
        if (null == comp)
            return ;

        comp.TalkWithMainPlayer();
    }

}
