/*
 * Names the project's Unity layers as constants and builds int bit masks from layer names. Each
 * name is looked up with LayerMask.NameToLayer, and its bit is set with a shift and combined with
 * bitwise OR.
 */
using UnityEngine;

public static class LayerDefine
{
    public const string Default = "Default";
    public const string NGUI = "NGUI";
    public const string MainPlayer = "MainPlayer";
    public const string Entity = "Entity";
    public const string UIEntity = "UIEntity";
    public const string AirWall = "AirWall";
    public const string SDOpera = "SDOpera";
    public const string EditorObject = "EditorObject";

    /// <summary>
    /// ORs the bit of every name in the array, so an empty array gives 0 and a repeated name adds
    /// nothing.
    /// </summary>
    public static int MakeMask(string[] layers)
    {
        int mask = 0;
        for (int i = 0, total = layers.Length; i < total; i++)
        {
            mask |= LayerDefine.MakeMask(layers[i]);
        }
        return mask;
    }
    public static int MakeMask(string layer)
    {
        // A layer index of 8 gives 1 << 8 = 256. NameToLayer returns -1 for an unknown name, and
        // because C# masks an int shift count to its low five bits, that shift sets bit 31
        // instead.
        return 1 << LayerMask.NameToLayer(layer);
    }
    public static int MakeMask(string layer0, string layer1)
    {
        return LayerDefine.MakeMask(layer0) | LayerDefine.MakeMask(layer1);
    }
    public static int MakeMask(string layer0, string layer1, string layer2)
    {
        return LayerDefine.MakeMask(layer0, layer1) | LayerDefine.MakeMask(layer2);
    }
    public static int MakeMask(string layer0, string layer1, string layer2, string layer3)
    {
        // The four-name form pairs the two-name overload twice; the result is the same as ORing
        // all four single masks.
        return LayerDefine.MakeMask(layer0, layer1) | LayerDefine.MakeMask(layer2, layer3);
    }
}
