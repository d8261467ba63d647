/*
 * Holds a grid's dragon soul base and instance ids, excluded from serialization and the inspector.
 */
using UnityEngine;

/// <summary>
/// 龙魂格子上记录的龙魂信息。
/// </summary>
internal class UIDragonSuolGrid : MonoBehaviour
{
    [System.NonSerialized]
    [HideInInspector]
    public ushort DragonSoulBaseId;

    [System.NonSerialized]
    [HideInInspector]
    public ushort DragonSoulThisId;
}
