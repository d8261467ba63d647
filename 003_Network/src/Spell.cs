/*
 * Holds one spell row naming the animation and layer for each step, an icon id, and settings used
 * when there is no animation. NoAnimEffect parses NoAnimEffectList into float and string pairs
 * through RecordStringUtil on first read. Later reads return that cached list, so changes to the
 * string afterwards are not seen.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class Spell
{
    public uint id;
    public string    Name = "";
    public string    PreStepAnim = "";
    public string    PreStepLayer = "";
    public string    Step1Anim = "";
    public string    Step1Layer = "";
    public string    Step2Anim = "";
    public string    Step2Layer = "";
    public string    Step3Name = "";
    public string    Step3Layer = "";
    public uint SpellIconId = 0;
    public string    NoAnimEffectList = "";
    public byte NoAnimHitBack = 0;
    public string    NoAnimHurtAnim = "";
    public string    NoAnimHurtEffect = "";

    List<std_pair<float, string>> _no_anim_effect;
    public List<std_pair<float, string>> NoAnimEffect
    {
        get
        {
            if (null == _no_anim_effect)
            {
                _no_anim_effect = new List<std_pair<float, string>>();
                _no_anim_effect = RecordStringUtil.Parse_Float_String_List(NoAnimEffectList);
            }
            return _no_anim_effect;
        }
    }
}
