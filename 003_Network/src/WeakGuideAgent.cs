/*
 * Keeps a static registry of live agents, each added in Awake and removed in OnDestroy, so static
 * calls can show, hide or destroy all of them at once. DestroyAll walks a copy, so the OnDestroy
 * removals it triggers leave the walked list alone. EnableAll and DisableAll skip entries that
 * compare equal to null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 引导话框面板
/// </summary>
public class WeakGuideAgent : MonoBehaviour
{
    static BetterList<WeakGuideAgent> list = new BetterList<WeakGuideAgent>();

    public static void DestroyAll()
    {
        if (list.size <= 0)
        {
            return;
        }
        List<WeakGuideAgent> agents = new List<WeakGuideAgent>(list.ToArray());
        list.Clear();           // 尽快Clear防止Destroy导致重入
        foreach (var item in agents)
        {
            // Null covers agents already destroyed elsewhere, which Unity compares equal to null.
            if (null == item)
            {
                continue;
            }
            item.transform.SetParent(null);
            GameObject.DestroyImmediate(item.gameObject);
        }
    }

    public static void EnableAll()
    {
        // Iterates the live list directly, and only toggles active state, so registration is
        // unchanged.
        foreach (var item in list)
        {
            if (null == item)
            {
                continue;
            }
            item.gameObject.SetActive(true);
        }
    }

    public static void DisableAll()
    {
        foreach (var item in list)
        {
            if (null == item)
            {
                continue;
            }
            item.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }
}
