// Stand-in for the NGUI library: UIDraggablePanel, the older name of the scroll view.
public class UIDraggablePanel : UIScrollView
{
}
