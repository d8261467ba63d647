// Stand-in for the NGUI library: UIScrollView, a draggable view over a panel. Content is not moved; a drag amount
// (0..1 on each axis) is passed to its scroll bars.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (!updateScrollbars) return;
		if (horizontalScrollBar != null) horizontalScrollBar.value = x;
		if (verticalScrollBar != null) verticalScrollBar.value = y;
	}

	// Back to the start of the content: the top-left corner.
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}
}
