using UnityEngine;

/// <summary>
/// Films the object it is on with its own camera into a render texture that UI textures show
/// (a 3D model inside a panel).
/// </summary>
public class UISceneTargetTextureController : MonoBehaviour
{
    public SceneTextureParameter m_Parameter = new SceneTextureParameter(256, 256);

    private Camera m_Camera;
    private RenderTexture m_Texture;

    /// <summary>
    /// Uses the child camera of that name, or a new one when the name is empty or not found.
    /// </summary>
    public void AttachCamera(string cameraName)
    {
        GameObject cameraObj = string.IsNullOrEmpty(cameraName) ? null : CoreUtility.findGameObject(gameObject, cameraName);
        if (null == cameraObj)
        {
            cameraObj = new GameObject("SceneTextureCamera");
            cameraObj.transform.parent = transform;
        }
        m_Camera = CoreUtility.AttachUniqueComponent<Camera>(cameraObj);
        m_Camera.cullingMask = m_Parameter.m_CullingMask;
        m_Camera.fieldOfView = m_Parameter.FieldOfView;
        m_Camera.transform.localPosition = m_Parameter.m_CameraPosition;
        m_Camera.transform.LookAt(transform.position + m_Parameter.m_CameraLookAtOffset);
        m_Texture = new RenderTexture(m_Parameter.TextureWidth, m_Parameter.TextureHeight, 24);
        m_Camera.targetTexture = m_Texture;
    }

    public void AttachUITexture(UITexture texture, bool enableCamera)
    {
        if (null == texture)
            return;
        if (null == m_Texture || m_Texture.width != m_Parameter.TextureWidth || m_Texture.height != m_Parameter.TextureHeight)
        {
            m_Texture = new RenderTexture(m_Parameter.TextureWidth, m_Parameter.TextureHeight, 24);
            if (null != m_Camera)
                m_Camera.targetTexture = m_Texture;
        }
        texture.mainTexture = m_Texture;
        if (null != m_Camera)
            m_Camera.enabled = enableCamera;
    }

    public void DetachUITexture(UITexture texture)
    {
        if (null != texture && texture.mainTexture == m_Texture)
            texture.mainTexture = null;
        if (null != m_Camera)
            m_Camera.enabled = false;
    }
}
