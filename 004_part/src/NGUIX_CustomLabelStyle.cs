/*
 * Applies a label style by passing this component to the static SetLabelStyleHandler on Start or
 * from the context menu. With no handler set, nothing happens.
 */
using UnityEngine;

public class NGUIX_CustomLabelStyle : MonoBehaviour
{
    public delegate void SetLabelStyleFunc(NGUIX_CustomLabelStyle style);
    public static SetLabelStyleFunc SetLabelStyleHandler;
	public string LabelStyle = "";
	[Header("是否允许样式改变字体颜色")]
	public bool FontColorChange = true;
	[Header("是否允许样式改变描边/阴影的颜色")]
	public bool EffectColorChange = true;
    void Start()
    {
        SetLabelStyle();
    }

	[ContextMenu("SetLabelStyle")]
    public void SetLabelStyle()
    {
        if (null != SetLabelStyleHandler)
        {
            // Any exception thrown by the handler is caught and discarded.
            try
            {
                SetLabelStyleHandler(this);
            }
            catch (System.Exception)
            {
               
                return;
            }
        }
    }
}
