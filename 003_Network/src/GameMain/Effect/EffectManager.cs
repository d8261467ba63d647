using System.Collections.Generic;
using UnityEngine;

namespace GameMain.Effect
{
    /// <summary>
    /// Effects placed in the scene by name, not bound to an entity. PlayEffect returns an id (from
    /// 1 up) to stop the effect with; the effect is created when its resource has loaded, which may
    /// be after PlayEffect returns. 0 means nothing was requested.
    /// </summary>
    public class EffectManager : TSingleton<EffectManager>
    {
        int m_NextId = 0;
        Dictionary<int, GameObject> m_Effects = new Dictionary<int, GameObject>();
        HashSet<int> m_Pending = new HashSet<int>();

        public int PlayEffect(string name, Vector3 pos)
        {
            return PlayEffect(name, pos, Vector3.zero, Vector3.one);
        }

        public int PlayEffect(string name, Vector3 pos, Vector3 euler)
        {
            return PlayEffect(name, pos, euler, Vector3.one);
        }

        public int PlayEffect(string name, Vector3 pos, Vector3 euler, Vector3 scale)
        {
            if (string.IsNullOrEmpty(name))
                return 0;
            int id = ++m_NextId;
            m_Pending.Add(id);
            OnResouceLoaded onLoad = delegate(ResourceState resState, object userData)
            {
                // Stopped before its resource came: nothing is created.
                if (!m_Pending.Remove(id) || null == resState)
                    return;
                GameObject go = resState.acquire<GameObject>();
                if (null == go)
                    return;
                go.transform.position = pos;
                go.transform.eulerAngles = euler;
                go.transform.localScale = scale;
                m_Effects[id] = go;
            };
            ResourceState state = EffectResourceDatabase.Me.GetResourceState(name);
            if (null != state)
                onLoad(state, null);
            else
                EffectResourceDatabase.Me.RequestResource(name, onLoad);
            return id;
        }

        public void StopEffect(int id)
        {
            StopEffect(id, 0.0f);
        }

        public void StopEffect(int id, float delay)
        {
            m_Pending.Remove(id);
            GameObject go;
            if (m_Effects.TryGetValue(id, out go))
            {
                m_Effects.Remove(id);
                if (null != go)
                    Object.Destroy(go, delay);
            }
        }

        public void StopAllEffect()
        {
            foreach (int id in new List<int>(m_Effects.Keys))
                StopEffect(id);
            m_Pending.Clear();
        }
    }
}
