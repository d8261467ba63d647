using UnityEngine;


public class ConfigUtil {
    
    /// <summary>
    /// 将unity3d 的三维向量转换成配置数据的三维向量
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    public static void Unity3DVectorToConfig(Vector3 vec, out int x, out int y, out int z){
        // Config stores centimetre-style integers with y and z swapped. E.g. (1.5, 2, 3) gives
        // x=150, y=300, z=200. The cast truncates toward zero.
        x = (int)(vec.x * 100);
        z = (int)(vec.y * 100);
        y = (int)(vec.z * 100);
    }
    
    /// <summary>
    /// 配置的三维向量 转换为 unity3d的向量
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    /// <returns></returns>
    public static Vector3 ConfigToUnity3DVector(int x, int y, int z){
        Vector3 vec = new Vector3();
        // Inverse of the above: config y becomes Unity z. E.g. (150, 300, 200) gives (1.5, 2, 3).
        vec.Set(x / 100.0f, z / 100.0f, y / 100.0f);
        return vec;
    }
    
    /// <summary>
    /// 将unity3d 的欧拉角度转换成配置数据的方向
    /// </summary>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static int EulerAngleToConfig(float angle){
        return SD_EntityAngle.from_euler(angle).to_dir();
    }
    
    /// <summary>
    /// 将配置上面的方向转换为unity3d欧拉角度
    /// </summary>
    /// <param name="angle"></param>
    /// <returns></returns>
    public static float ConfigToEulerAngle(int angle){
        return  SD_EntityAngle.from_dir(angle).to_euler();
    }   

    /// <summary>
    /// 将配置的速度数据  转换为 unity3d 的速度
    /// </summary>
    /// <param name="speed"></param>
    /// <returns></returns>
    public static float ConfigToUnity3DSpeed(int speed){
        // Config speed is in tenths, e.g. 25 gives 2.5.
        return speed / 10.0f;
    }
    
    /// <summary>
    /// 将增加生命的数据  转为unity3d的生命值
    /// </summary>
    /// <param name="nLiftAddParam"></param>
    /// <returns></returns>
    public static float ConfigToUnity3DLifeAdd(int nLiftAddParam)
    {
        // Also in tenths, e.g. 15 gives 1.5.
        return nLiftAddParam / 10.0f;
    }
}
