/*
 * Raycast returns the start point unchanged, and RaycastCollectEntity returns a new empty list,
 * whatever the arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SkillRaycast
{
    public static Vector3 Raycast(Vector3 start, Vector3 end)
    {
        return start;
    }

    public static List<UInt64> RaycastCollectEntity(Vector3 start, Vector3 end, SceneEntryType[] entity_filter)
    {
        List<UInt64> result = new List<UInt64>();

        return result;
    }
}
