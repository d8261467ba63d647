/// <summary>
/// Holds a profession's skill setup as ';'-separated strings. Each array property re-parses its
/// string into uints on every read, so callers that loop over one should keep the returned array.
/// </summary>
public class ProfessionDefaultSkill
{
    public int Id;

    public ushort CommonSkillId;
    public ushort LoginSpellId;
    public uint[] DefaultSkillIds { get { return CoreStringTools.StringToUInts(DefaultSkills, ';'); } }
    public uint[] AllSkillIds { get { return CoreStringTools.StringToUInts(AllSkills, ';'); } }
    public uint[] AllSkillNeedLevels { get { return CoreStringTools.StringToUInts(AllSkillNeedLevel, ';'); } }
    public uint[] BirthShortcuts { get { return CoreStringTools.StringToUInts(BirthShortcut, ';'); } }
    public string DefaultSkills = "";
    public string AllSkills = "";
    public string AllSkillNeedLevel = "";
    public string BirthShortcut = "";
}
