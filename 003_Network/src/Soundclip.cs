/// <summary>
/// Ids of the SoundClipEntry rows of UI sounds.
/// </summary>
public enum Soundclip
{
    L_BtnClick1 = 1,
    L_EquipmentEquip = 9,
}
