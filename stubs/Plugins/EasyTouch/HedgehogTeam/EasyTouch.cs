// Stand-in for EasyTouch (touch gesture plug-in): the name under which SubPanelOther.cs reaches EasyTouch and its
// GestureType; the component itself is the global EasyTouch.
namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch : global::EasyTouch
	{
	}
}
