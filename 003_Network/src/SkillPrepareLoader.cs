/*
 * Gathers the effect prefab names that a set of skills may spawn and requests them from
 * EffectResourceDatabase in one batch so they are preloaded. For each skill it reads the skill
 * table row. It then collects effect names from the model's animation events and from the display
 * entries of the skill's self and target statuses. Missing table rows or malformed entries are
 * skipped, so a skill only adds what it can resolve. The name list is not deduplicated.
 */
using System.Collections.Generic;


public class SkillPrepareLoader
{
    public List<SkillKey> Skills = new List<SkillKey>();

    public string model_name;

    /// <summary>
    /// Every skill whose spell exists adds the same model event effects again, so the request list
    /// can contain repeats.
    /// </summary>
    public void PrepareLoad(bool loading_count = false)
    {
        var prefabs = new List<string>();
        foreach (SkillKey sk in Skills)
        {
            GartherSkillEffectNames(sk.id, sk.level, model_name, prefabs);
        }

        EffectResourceDatabase.Me.RequestResourceList(prefabs, 1.0f, loading_count);
    }

    /// <summary>
    /// Unknown skill id and level pairs contribute nothing.
    /// </summary>
    public static void GartherSkillEffectNames(ushort skillid, ushort skilllevel, string model_name, List<string> prefabs)
    {
        SkillEntry skill = RCD.SkillEntry(skillid, skilllevel);
        if (skill == null)
        {
            return;
        }
        GartherSpellEffectNames(skill.ResourceID, model_name, prefabs);
        GratherSkillStatusNames(skill.SelfStatus, model_name, prefabs);
        GratherSkillStatusNames(skill.TargetStatus, model_name, prefabs);
    }

    /// <summary>
    /// Status strings are ';'-separated "id=level" pairs. Example: "12=3;40=1" looks up status
    /// (12,3) and (40,1). Parts without exactly two numbers are skipped, and the casts keep only
    /// the low 16 bits of each number.
    /// </summary>
    public static void GratherSkillStatusNames(string status, string model_name, List<string> prefabs)
    {
        if (string.IsNullOrEmpty(status))
        {
            return;
        }

        string[] allstatus = status.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string eachstatus in allstatus)
        {
            uint[] two_ids = CoreStringTools.StringToUInts(eachstatus, '=');
            if (two_ids.Length != 2)
            {
                continue;
            }
            SkillStatusEntry sa_entry = RCD.SkillStatusEntry((ushort)two_ids[0], (ushort)two_ids[1]);
            if (sa_entry == null)
            {
                continue;
            }
            // A DisplayID of zero means the status has no display effect to collect.
            if (sa_entry.DisplayID == 0)
            {
                continue;
            }
            SkillStatusEffect sa_effect = RCD.SkillStatusEffect(sa_entry.DisplayID);
            if (sa_effect == null)
            {
                continue;
            }

            // Collects the destroy-effect names and the second element of each NoAnimEffectList
            // pair.
            List<string> effect_namelist = new List<string>(sa_effect.NoAnimDestroyEffectList);
            foreach (var eachEffect in sa_effect.NoAnimEffectList)
            {
                effect_namelist.Add(eachEffect.second);
            }
            if (prefabs != null)
            {
                prefabs.AddRange(effect_namelist);
            }
        }
    }

    /// <summary>
    /// The spell row only gates the lookup; the names come from the model's events, not from the
    /// spell.
    /// </summary>
    public static void GartherSpellEffectNames(uint spell_id, string model_name, List<string> prefabs)
    {
        Spell ss = RCD.Spell(spell_id);
        if (ss == null)
        {
            return;
        }
        GartherModelEventEffect(model_name, prefabs);
    }

    /// <summary>
    /// Scans every animation's events on the model. Self, target and hit triggers add their prefab
    /// arrays. Fly-hit triggers also add their hurt and hit-null effect lists.
    /// </summary>
    public static void GartherModelEventEffect(string model_name, List<string> prefabs)
    {
        ModelAnimationEvnets evts = AnimationEventGlobal.GetEvents(model_name, false);
        if (evts == null || evts.events.Count <= 0)
        {
            return;
        }
        foreach (var each_anim in evts.events.Values)
        {
            foreach (var each_evt in each_anim)
            {
                if (((int)AnimationEventGlobal.EventFuncType.SelfEffectTrigger == each_evt.func_type)
                    || ((int)AnimationEventGlobal.EventFuncType.TargetEffectTrigger == each_evt.func_type)
                    || ((int)AnimationEventGlobal.EventFuncType.HitEffectTrigger == each_evt.func_type))
                {
                    var evtWrapper = new anim_event_wrap.BaseEffectTriggerWrap();
                    evtWrapper.m_EventStruct = each_evt;
                    evtWrapper.FromEventStructParameter();
                    if (prefabs != null)
                    {
                        prefabs.AddRange(evtWrapper.EffectPrefabArray);
                    }
                }
                if ((int)AnimationEventGlobal.EventFuncType.FlyEffectHitTrigger == each_evt.func_type)
                {
                    anim_event_wrap.FlyEffectHitTriggerWrap evtWrapper = new anim_event_wrap.FlyEffectHitTriggerWrap();
                    evtWrapper.m_EventStruct = each_evt;
                    evtWrapper.FromEventStructParameter();
                    if (prefabs != null)
                    {
                        prefabs.AddRange(evtWrapper.EffectPrefabArray);
                        prefabs.AddRange(evtWrapper.TargetHurtEffectList);
                        prefabs.AddRange(evtWrapper.TargetHitNullEffectList);
                    }
                }
            }
        }
    }
}
