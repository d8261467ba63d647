/*
 * Pairs an int position with a UIItemGrid; Unity serializes the public Position field but not the
 * internal Grid.
 */
using System;

using UnityEngine;

[Serializable]
public struct FxiedPositionItemGrid
{
    public int Position;
    internal UIItemGrid Grid;
}
