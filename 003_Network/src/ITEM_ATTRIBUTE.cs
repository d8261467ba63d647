using UnityEngine;
 
#if UNITY_EDITOR
using UnityEditor;
#endif



public struct ITEM_ATTRIBUTE
{
    public enum node_index
    {
        node8_0,
        node8_1,
        node8_2,
        node8_3,
        node16_0,
        node16_1,
        node32,
    }



    public string name;
    public enumItemAttribute att;
    public node_index node;

    public ITEM_ATTRIBUTE(string _name, enumItemAttribute _att, node_index _node)
    {
        this.name = _name;
        this.att = _att;
        this.node = _node;
    }
};
