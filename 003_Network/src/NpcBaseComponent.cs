/*
 * Sets up NPC properties and handles NPC death. A LogicID change copies model and NPC settings
 * from config into entity properties, and OnInit runs it once for the current LogicID. When an NPC
 * dies, an organ-type NPC's entity is destroyed at once. Any other type gets a one-shot timer that
 * starts a renderer fade-out coroutine, and that coroutine destroys the entity when it finishes.
 * m_DeathCoroutine holds the coroutine so a restart or shutdown can stop it.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NpcBaseComponent : EntityComponent
{
	private Coroutine m_DeathCoroutine = null;

    public override void OnPreInit()
    {
        // OnNpcDie reads NpcType with the same NpcType_MAX default, so an unset type never counts
        // as an organ.
        SetAddProperty("NpcType", NpcType.NpcType_MAX);
        MapScreenPlayerData_Util._FillMapNpc(this, new MapNpc());
        SetAddProperty("MoveFlag", (uint)0);
        SetAddPropertyT<NpcBirthExhibit>("NpcBirthExhibit", NpcBirthExhibit.None);
    }

    /// <summary>
    /// Stops a running fade and cancels a queued death timer so neither acts after shutdown. The
    /// timer singleton is null-checked because it can be missing here.
    /// </summary>
    public override void OnShutDown()
    {
        if(null != m_DeathCoroutine)
        {
            StopCoroutine(m_DeathCoroutine);
        }
        if (null != TSingletonX<UtilGlobalTimer>.Me)
        {
            TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(DoDeathAnimation);
        }
    }

    public override void OnInit()
    {
        ConnectProperty("LogicID", OnLogicIDChanged);
        RegisterEvent((int)EntityEvent.OnNpcDie, OnNpcDie);
        // A slot taken from the cache drops the death fade its last life queued when it was shut down alive.
        TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(DoDeathAnimation);
        // Applies the current LogicID once, so config takes effect without waiting for a change.
        OnLogicIDChanged("LogicID", 0, GetValueT<uint>("LogicID", 0));
    }

    private void OnLogicIDChanged(string PropertyID, object oldValue, object newValue)
    {
        int id = (int)(uint)newValue;
        EntityDisplayInfo displayData = RCD.EntityDisplayInfo(id);
        if (null != displayData && !string.IsNullOrEmpty(displayData.ModelName))
        {
            SetValueT<string>("ModelName", displayData.ModelName);
            SetValueT<float>("ModelScale", displayData.Scale);
            SetValueT<uint>("BodyLevel", displayData.BodyLevel);
            SetValueT<float>("EntityRadius", displayData.BoundingVolumeX);
        }

        NpcProperty npcData = RCD.NpcProperty(id);
        if (null != npcData)
        {
            SetValueT<NpcType>("NpcType", (NpcType)npcData.Type);

            if (npcData.HasShadow == 0)
            {
                SetEntityState(8, true);
            }

            // Config speed is applied only when it is nonzero and MoveSpeed is still below 0.001,
            // so a speed that is already set is kept.
            if (0 != npcData.Speed && GetValueT<float>("MoveSpeed", 0.0f) < 0.001f)
            {
                SetValueT<float>("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(npcData.Speed));
            }
        }
    }

    private void OnNpcDie(object arg)
    {
        this.SetEntityState(1, true);
        float alphaTimeWait = 0.0f;
        // This move flag adds 0.5 s, so the timer fires after 1.1 s instead of 0.6 s.
        if(EntityUtil.HasMoveFlag(this, 131072u))
        {
            alphaTimeWait = 0.5f;
        }
        int npcId = (int)this.GetValueT<uint>("LogicID", 0);
        NpcProperty npcData = RCD.NpcProperty(npcId);
        // With no NpcProperty entry, the NPC is marked dead but no destroy or fade is scheduled.
        if(null == npcData)
        {
            return;
        }
        if(1 == npcData.HasDeathEffect)
        {            
            var effectCtrl = gameObject.GetComponent<EntityEffectComponent>();
            if (null != effectCtrl)
            {
                EffectOptionParameter opt = new EffectOptionParameter();
                opt.TargetId = EntityManager.Me.GetPlayerId();
                List<string> effir = new List<string>();
                effir.Add("BossDeathEffect");

                effectCtrl.TriggerEffect(effir, opt);
            }           
        }
        
        transform.parent = null;
        if (this.GetValueT<NpcType>("NpcType", NpcType.NpcType_MAX) == NpcType.NpcType_Organ)
        {
            EntityManager.Me.DestroyEntityCache(EntityID);
        }
        else
        {
            TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer(0.6f + alphaTimeWait, DoDeathAnimation, true);
        }
    }

    /// <summary>
    /// Waits 1 s, then sets cutoff 0.2 and render queue 2550 on every mesh and skinned-mesh
    /// renderer. It writes _Alpha every 0.1 s for 1.6 s and destroys the entity 1 s later. Reading
    /// render.material gives each renderer its own material instance.
    /// </summary>
    private IEnumerator DoDeathAlphaFadeout()
    {
        yield return new WaitForSeconds(1.0f);

        float startTime = Time.time;
        float nowTime = Time.time;

        List<Renderer> renderers = new List<Renderer>();

        SkinnedMeshRenderer[] rs0 = GetComponentsInChildren<SkinnedMeshRenderer>();
        if(null != rs0)
        {
            renderers.AddRange(rs0);
        }
        MeshRenderer[] rs1 = GetComponentsInChildren<MeshRenderer>();
        if(null != rs1)
        {
            renderers.AddRange(rs1);
        }

        Material mat = null;
        foreach (Renderer render in renderers)
        {
            if (null == render)
            {
                continue;
            }
            mat = render.material;
            if (null == mat)
            {
                continue;
            }
            mat.SetFloat("_Culloff", 0.2f);
            mat.renderQueue = 2550;
        }

        while (nowTime - startTime < 1.6f)
        {
            nowTime = Time.time;
            foreach (Renderer render in renderers)
            {
                if (null == render)
                {
                    continue;
                }
                mat = render.material;
                if (null == mat)
                {
                    continue;
                }
                // Example: elapsed 0.6 gives alpha 1, elapsed 1.1 gives 0.5, and elapsed 1.6 gives
                // 0. Alpha stays at 1 through the first 0.6 s.
                mat.SetFloat("_Alpha", Mathf.Clamp01(1.6f - (nowTime - startTime)));
            }
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1.0f);
        EntityManager.Me.DestroyEntityCache(this.EntityID);
    }

	/// <summary>
	/// ENTITY_DESTROY is raised as the fade starts, a few seconds before the entity cache is
	/// destroyed.
	/// </summary>
	private void DoDeathAnimation()
	{
        if (null != m_DeathCoroutine)
        {
            StopCoroutine(m_DeathCoroutine);
        }
        m_DeathCoroutine = StartCoroutine(DoDeathAlphaFadeout());

        TriggerEvent((int)GameLogicDef.GLEvent_Type.ENTITY_DESTROY, null);
    }
}
