/*
 * Base for effect actions. It keeps the effect objects an action has spawned, drops those whose
 * tracker reports destruction through a global event, and at shutdown auto-destructs all that
 * remain. Subclasses register each spawned object through AddEffect.
 */
using UnityEngine;
using System.Collections.Generic;

public class SD_Action_EffectBase : SD_Action
{
    //指定当前Action要使用的特效列表
    public List<string> EffectPrefabList = new List<string>();
    //当前Action使用的特效
    protected List<GameObject> m_EffectList = new List<GameObject>();

    public override Color _editor_icon_color
    {
        get { return Color.magenta; }
    }

    public override void start()
    {
        base.start();
        if(TSingletonX<UtilGlobalEvent>.Me!=null)
            TSingletonX<UtilGlobalEvent>.Me.RegisterEvent((int)GlobalEvent.EffectTrackerDestroy, OnEffectTrackerDestroy);
    }

    public override void shutdown()
    {
        base.shutdown();
        if (TSingletonX<UtilGlobalEvent>.Me != null)
            TSingletonX<UtilGlobalEvent>.Me.UnregisterEvent((int)GlobalEvent.EffectTrackerDestroy, OnEffectTrackerDestroy);
        
        ForceDestroyAllEffect();

        // Set to null so that AddEffect ignores objects from loads that finish after shutdown.
        m_EffectList = null;
    }

    protected virtual void OnEffectTrackerDestroy(object arg)
    {
        MonoBehaviour comp = arg as MonoBehaviour;
        if (null == comp || null == comp.gameObject)
        {
            return;
        }

        //清掉相关的
        m_EffectList.Remove(comp.gameObject);
    }

    protected virtual void ForceDestroyAllEffect()
    {
        List<GameObject> effectlist = m_EffectList;
        // A fresh list is swapped in before destroying, so tracker events raised during
        // destruction change the new list, not the one being iterated.
        m_EffectList = new List<GameObject>();

        foreach (GameObject go in effectlist)
        {
            try
            {
                // An exception from one object is swallowed, so the remaining objects are still
                // destroyed.
                SDFXUtil.StartNcAutoDestruct(go, 0.2f, true);
            }
            catch (System.Exception)
            {

            }
        }
    }

    public void AddEffect(GameObject effect)
    {
        if(null == effect || null == m_EffectList)
        {
            return;
        }

        m_EffectList.Add(effect);

        SDEntityEffectTracker tracker = effect.GetComponent<SDEntityEffectTracker>();
        if(tracker)
        {
            tracker.CasterId = (ulong)long.MaxValue;
        }
    }
}
