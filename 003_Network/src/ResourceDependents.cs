/*
 * Declares a static dependent-loading hook whose body holds no statements.
 */
using UnityEngine;

public class ResourceDependents
{
    public static void LoadAllDependents()
    {
    }
}
