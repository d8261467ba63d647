/*
 * A plain field bag holding a transform, a value, a stay time, text info and an effect id.
 */
using UnityEngine;

class DamageDisplayInfo
{
    public Transform entityTrans;
    public uint val;
    public float stayTime;
    public AirtFontText.AirtTextInfo info;
    public ushort effectid;
}
