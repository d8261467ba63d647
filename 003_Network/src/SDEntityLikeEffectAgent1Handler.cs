/*
 * Mirrors a scene agent as its own effect entity. Agent1StartCallbackHandler builds a GameObject
 * with entity components under an id made from the agent's instance id, and copies the agent's
 * model and clip names into the handler between PreInitEntity and InitEntity so that OnInit can
 * set ModelName from them. Each LateUpdate copies the agent's position, rotation and world scale.
 * The birth clip plays, then the loop clip; on the agent's destroy callback the entity is removed
 * at once, or plays its death clip and fades out first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SDEntityLikeEffectAgent1Handler : EntityComponent
{
    protected int EventLayer;
    protected SDEntityLikeEffectAgent1 m_Agent;

    public static ulong GetAgentId(SDEntityLikeEffectAgent1 agent)
    {
        // The same agent object gives the same id at start and at destroy, which is how
        // Agent1DestroyCallbackHandler finds its handler.
        return EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_EffectEntityAgent, (uint)agent.GetInstanceID());
    }

    public static void Agent1StartCallbackHandler(SDEntityLikeEffectAgent1 agent)
    {
        // An agent with no effect model gets no entity, so its destroy callback later finds no
        // handler and returns.
        if (string.IsNullOrEmpty(agent.EffectModel))
            return;

        ulong agentId = GetAgentId(agent);
        // Any entity left under this id is removed first, so one agent never has two effect
        // entities.
        EntityManager.Me.DestroyEntityNoCache(agentId);
        GameObject effectGameObject = new GameObject();
        EntityCreator.AddCommonComponent(effectGameObject, agentId);
        effectGameObject.AddComponent<EntityAvatarComponent>();
        effectGameObject.AddComponent<EntityEffectComponent>();
        effectGameObject.AddComponent<AnimationEventTrigger>();
        SDEntityLikeEffectAgent1Handler handler = effectGameObject.AddComponent<SDEntityLikeEffectAgent1Handler>();

        EntityUtil.PreInitEntity(effectGameObject);
        handler.AgentAwake(agent);
        EntityUtil.InitEntity(effectGameObject);
    }

    public static void Agent1DestroyCallbackHandler(SDEntityLikeEffectAgent1 agent)
    {
        SDEntityLikeEffectAgent1Handler handler = EntityManager.Me.GetEntityComponent<SDEntityLikeEffectAgent1Handler>(GetAgentId(agent));
        if (null == handler)
            return;

        handler.AgentDestroy();
    }

    public void AgentAwake(SDEntityLikeEffectAgent1 agent)
    {
        if (null != Util.NpcRoot)
        {
            // With no NpcRoot the object stays at the scene root; its world pose is set by
            // LateUpdate either way.
            this.transform.SetParent(Util.NpcRoot.transform);
        }
        this.EffectModel = agent.EffectModel;
        this.BirthAnim = agent.BirthAnim;
        this.LoopAnim = agent.LoopAnim;
        this.DeathAnim = agent.DeathAnim;
        this.EventLayer = agent.EventLayer;
        this.m_Agent = agent;
    }

    public override void OnInit()
    {
        RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
        RegisterEvent((int)EntityEvent.OnAnimationDeactive, OnAnimationDeactive);

        this.SetValueT<string>("ModelName", this.EffectModel);
    }

    void LateUpdate()
    {
        // After AgentDestroy clears the agent, the entity stops following and stays where it was
        // while its death clip plays.
        if (null == this.m_Agent)
            return;
        this.transform.position = this.m_Agent.transform.position;
        this.transform.rotation = this.m_Agent.transform.rotation;
        this.transform.localScale = this.m_Agent.transform.lossyScale;
    }

    void OnAvatarAttached(System.Object arg)
    {
        this.ActiveAnimEventLayer((AnimationEventLayer)this.EventLayer);
        // A missing birth clip goes straight to the loop clip.
        if (null != this.GetAnimationState(this.BirthAnim))
        {
            this.CrossFadeAnimation(this.BirthAnim);
        }
        else
        {
            this.CrossFadeAnimation(this.LoopAnim);
        }
    }

    void OnAnimationDeactive(System.Object arg)
    {
        string anim = arg as string;
        if (string.IsNullOrEmpty(anim)) return;
        // When birth and loop share a name the clip is not faded into itself again.
        if (anim.Equals(this.BirthAnim) && !anim.Equals(this.LoopAnim))
        {
            this.CrossFadeAnimation(this.LoopAnim);
        }
    }

    public void AgentDestroy()
    {
        this.m_Agent = null;
        // An empty death clip name means the entity is removed at once with no fade.
        if (string.IsNullOrEmpty(this.DeathAnim))
        {
            EntityManager.Me.DestroyEntityNoCache(this.EntityID);
            return;
        }
        this.CrossFadeAnimation(this.DeathAnim);
        this.StartCoroutine(this.DoDeathAlphaFadeout());
    }

    IEnumerator DoDeathAlphaFadeout()
    {
        float start = Time.realtimeSinceStartup;
        float now = Time.realtimeSinceStartup;
        List<Renderer> renderes = new List<Renderer>();
        SkinnedMeshRenderer[] skinRenderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skinRenderers != null)
            renderes.AddRange(skinRenderers);
        MeshRenderer[] meshRenderers = this.GetComponentsInChildren<MeshRenderer>();
        if (meshRenderers != null)
            renderes.AddRange(meshRenderers);
        Material mtrl = null;
        foreach (Renderer _rd in renderes)
        {
            // Renderer.material gives this renderer its own material instance, so the values set
            // here affect only this effect.
            mtrl = _rd.material;
            if (null == mtrl)
                continue;
            mtrl.SetFloat("_Culloff", 0.2f);
        }

        // Alpha is Clamp01(3 - elapsed): 1 until 2 s have passed, then falling to 0 at 3 s, e.g.
        // 0.5 at 2.5 s, updated every 0.12 s.
        while (now - start < 3f)
        {
            yield return new WaitForSeconds(0.12f);
            now = Time.realtimeSinceStartup;
            foreach (Renderer _rd in renderes)
            {
                mtrl = _rd.material;
                if (null == mtrl)
                    continue;
                mtrl.SetFloat("_Alpha", Mathf.Clamp01(3f - (now - start)));
            }
        }

        // The entity is removed about one second after the fade loop ends.
        yield return new WaitForSeconds(1.0f);
        EntityManager.Me.DestroyEntityNoCache(this.EntityID);
    }

    protected string EffectModel = "";
    protected string BirthAnim = "";
    protected string LoopAnim = "";
    protected string DeathAnim = "";
}
