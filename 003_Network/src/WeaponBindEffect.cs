/*
 * Weapon effect binding row. The ';'-separated Effect string is split once into a cached list on
 * the first read of EffectList, and later changes to Effect are not picked up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponBindEffect
{
    public string id = "";
    public string Effect = "";

    List<string> _Effect = null;
    public List<string> EffectList
    {
        get
        {
            if (_Effect == null)
            {
                _Effect = new List<string>();
                _Effect.AddRange(Effect.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            }
            return _Effect;
        }
    }
}
