/*
 * Captures a blurred still of the main camera into a temporary RenderTexture and shows it on the
 * panel's UITexture. SnapShootScreen renders a single frame with BlurEffect enabled, then resets
 * the camera target and turns the blur off again. The texture is created once, sized to the
 * UITexture, and reused until ReleaseSnapTexture hands it back. While the panel is enabled, the
 * Default and Entity layers are removed from the camera's culling mask and they are restored on
 * disable.
 */
using UnityEngine;

public class SnapShootPanel : PanelBase 
{
    public static SnapShootPanel Me = null;
    RenderTexture m_SnapTexture = null;
    UITexture m_UISnapShow = null;

    //=========================
    public SnapShootPanel()
    {
        Me = this;
    }

    //=========================
    protected override void OnPanelAttach()
    {
        IsNeedShowPanelEffect = false;
        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();
        m_UISnapShow = CoreUtility.findGameObjectComponent<UITexture>(this.gameObject, "Texture");
    }

    //============================================
    // 清除截图Texture
    public void ReleaseSnapTexture()
    {
        if ( null != m_SnapTexture ) {
            // Returns the texture to Unity's temporary pool; nulling the field makes the next
            // snapshot request a fresh one.
            RenderTexture.ReleaseTemporary(m_SnapTexture);
            m_SnapTexture = null;
        }
        // Relies on m_UISnapShow having been found in OnPanelAttach.
        m_UISnapShow.mainTexture = null;
    }

    //============================================
    // 截图
    [ContextMenu("Execute")]
    public void SnapShootScreen()
    {
        if ( null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera ) {
            return ;
        }
        Camera snapCamera = SDCameraSystem.Me.m_RealCamera;
        if ( null == m_SnapTexture ) {
            float width = m_UISnapShow.width;
            float height = m_UISnapShow.height;
            // Size is truncated to whole pixels, e.g. a 1280.0 x 720.0 widget gives a 1280x720
            // RGB565 texture with no depth buffer.
            m_SnapTexture = RenderTexture.GetTemporary((int)width, (int)height, 0, RenderTextureFormat.RGB565, RenderTextureReadWrite.Default );
            m_SnapTexture.filterMode = FilterMode.Point;
            m_SnapTexture.Create();
        }
        snapCamera.targetTexture = m_SnapTexture;

        BlurEffect blurEffect = snapCamera.GetComponent<BlurEffect>();
        if ( null == blurEffect ) {
            blurEffect = snapCamera.gameObject.AddComponent<BlurEffect>();
        }
        blurEffect.enabled = true;
        snapCamera.Render();
        // Clearing the target sends later frames back to the screen, and disabling the blur keeps
        // it off normal rendering.
        snapCamera.targetTexture = null;
        blurEffect.enabled = false;

        m_UISnapShow.mainTexture = m_SnapTexture;

        ShowPanel();
    }

    //============================================
    public override void OnEnable()
    {
        base.OnEnable();
        if ( null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera ) {
            return ;
        }
        // Clearing these layer bits hides world geometry and entities behind the panel; OnDisable
        // sets the same bits again.
        SDCameraSystem.Me.m_RealCamera.cullingMask &= ~(LayerDefine.MakeMask("Default", "Entity") );
    }

    //============================================
    public override void OnDisable()
    {
        base.OnDisable();
        if ( null == SDCameraSystem.Me || null == SDCameraSystem.Me.m_RealCamera ) {
            return ;
        }
        SDCameraSystem.Me.m_RealCamera.cullingMask |= LayerDefine.MakeMask("Default", "Entity");
    }
    
}
