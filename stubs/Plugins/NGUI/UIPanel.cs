// Stand-in for the NGUI library: UIPanel, the group of widgets drawn together. It keeps alpha, depth and the
// clip region (a region with no size means no clipping).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Centre x, y and size z, w of the clip region, before the clip offset.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipRange.z <= 0f || mClipRange.w <= 0f)
			{
				Vector2 size = GetWindowSize();
				return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	public Vector2 GetWindowSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	public Vector2 GetViewSize()
	{
		if (mClipRange.z <= 0f || mClipRange.w <= 0f) return GetWindowSize();
		return new Vector2(mClipRange.z, mClipRange.w);
	}

	// Nothing is drawn, so there is no geometry to rebuild.
	public void Invalidate(bool includeChildren) { }

	public void Refresh() { }
}
