/*
 * Describes skill combos from configuration rows. SkillCombo derives an acceptance window around a
 * combo time. ComboSkillInSameShortcut maps a step index to the follow-up skill bound to the same
 * shortcut, and lists the follow-ups in order.
 */
using System.Collections.Generic;

public class SkillCombo
{
    public ushort SkillId;
    public ushort ComboSkill;
    public float ComboTime;
    public float AllowErrTime;

    /// <summary>
    /// The window is lopsided: it allows twice the error early but only once late. For example,
    /// ComboTime 1.0 with AllowErrTime 0.1 accepts 0.8 through 1.1.
    /// </summary>
    public float AllowMinTime { get { return ComboTime - AllowErrTime * 2; } }
    public float AllowMaxTime { get { return ComboTime + AllowErrTime; } }

}


public class ComboSkillInSameShortcut
{
    public ushort Id;
    public ushort Step2SkillId;
    public ushort Step3SkillId;
    public ushort Step4SkillId;

    public static int MaxStep { get { return 4; } }

    /// <summary>
    /// Step 1 yields Step2SkillId, 2 yields Step3SkillId and 3 yields Step4SkillId. Any other step
    /// returns the input skill unchanged. When the lookup finds no row, the result is 0.
    /// </summary>
    public static ushort StepSkill(ushort skill, int step)
    {
        var comboSkill = RCD.ComboSkillInSameShortcut(skill);
        if(null==comboSkill)
        {
            return 0;
        }
        ushort result = skill;
        switch(step)
        {
            case 1:
                result = comboSkill.Step2SkillId;
                break;
            case 2:
                result = comboSkill.Step3SkillId;
                break;
            case 3:
                result = comboSkill.Step4SkillId;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds a new list on each read and stops at the first zero id. For example, Step2=5,
    /// Step3=0, Step4=7 yields only [5].
    /// </summary>
    public List<ushort> Skills
    {
        get
        {
            List<ushort> skills = new List<ushort>();
            if(Step2SkillId == 0)
            {
                return skills;
            }
            skills.Add(Step2SkillId);
            if (Step3SkillId == 0)
            {
                return skills;
            }
            skills.Add(Step3SkillId);
            
            if (Step4SkillId == 0)
            {
                return skills;
            }
            skills.Add(Step4SkillId);
            return skills;
        }
    }
}
