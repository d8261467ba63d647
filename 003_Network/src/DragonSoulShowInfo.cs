
/// <summary>
/// Holds one display record: an effect package name, a camera offset in three floats, and a
/// BianShenSkillLayer that defaults to 100.
/// </summary>
public class DragonSoulShowInfo
{
    public string Id = "";                //主键
    public string EffectPackageName = ""; //表现包名
    public float CameraX = 0;               //相机的偏移距离X
    public float CameraY = 0;               //相机的偏移距离Y
    public float CameraZ = 0;               //相机的偏移距离Z
    public int BianShenSkillLayer = 100;
}
