using UnityEngine;

/// <summary>
/// How a UISceneTargetTextureController films its scene: texture size, camera place and view,
/// the layers it sees and the background image drawn behind.
/// </summary>
public class SceneTextureParameter
{
    public int TextureWidth;
    public int TextureHeight;
    public string BackgroundImage = "";
    public float FieldOfView = 60.0f;
    public Vector3 m_CameraPosition = Vector3.zero;
    public Vector3 m_CameraLookAtOffset = Vector3.zero;
    public int m_CullingMask = -1;

    public SceneTextureParameter(int width, int height)
    {
        TextureWidth = width;
        TextureHeight = height;
    }
}
