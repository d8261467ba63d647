// Stand-in for the NGUI library: UISlider, a progress bar the player can drag.
public class UISlider : UIProgressBar
{
}
