/// <summary>
/// Ids of the SoundClipEntry rows of UI sounds.
/// </summary>
public enum Soundclip
{
    L_BtnClick1 = 1,
    L_EquipmentEquip = 9,
    // The star sound of the instance and tower result screens, and the new-mail notice. No
    // sound table ships, so these ids follow the highest id the code names (40).
    UIInsResultStar1 = 41,
    SND_EVNT_NEW_MAIL = 42,
}
