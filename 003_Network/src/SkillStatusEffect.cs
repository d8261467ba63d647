/*
 * Holds animation and effect settings for a skill status. Both effect lists are parsed lazily on
 * first read and cached. Timed effects are sorted by their float trigger value ascending, and
 * destroy effects are split on '|' with empty entries dropped.
 */
using System;
using System.Collections.Generic;

public class SkillStatusEffect
{
	public int id;
	public  string Anim ="";
	public  string AnimLayer="";
	public string NoAnimEffect = "";
	public string NoAnimDestroyEffect = "";

	private List<std_pair<float, string>> _no_anim_effect_list;

	public List<std_pair<float, string>> NoAnimEffectList
	{
		get
		{
			// Parses only once. Later changes to NoAnimEffect are not reflected.
			if (null == _no_anim_effect_list)
			{
				_no_anim_effect_list = ParseNoAnimEffect(NoAnimEffect);
			}
			return _no_anim_effect_list;
		}
	}

	List<string> _no_anim_destroy_effect_list;

	public List<string> NoAnimDestroyEffectList
	{
		get
		{
			if (null == _no_anim_destroy_effect_list)
			{
				_no_anim_destroy_effect_list = new List<string>(NoAnimDestroyEffect.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
			}
			return _no_anim_destroy_effect_list;
		}
	}

	List<std_pair<float, string>> ParseNoAnimEffect(string effects)
	{
		var list = RecordStringUtil.Parse_Float_String_List(effects);
		list.Sort(StatusEffectTriggerCompare);
		return list;
	}

	/// <summary>
	/// Orders by the float first value, so effects fire in time order.
	/// </summary>
	int StatusEffectTriggerCompare(std_pair<float, string> lho, std_pair<float, string> rho)
	{
		return lho.first.CompareTo(rho.first);
	}
};
