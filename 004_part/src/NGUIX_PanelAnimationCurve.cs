/*
 * Holds open and close curves for movement and alpha for other code to read.
 */
using UnityEngine;

public class NGUIX_PanelAnimationCurve : MonoBehaviour
{

    public AnimationCurve OpenCurve;
    public AnimationCurve CloseCurve;

    public AnimationCurve OpenAlpha;
    public AnimationCurve CloseAlpha;

}
