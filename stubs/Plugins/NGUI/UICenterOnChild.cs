// Stand-in for the NGUI library: UICenterOnChild, centres the scroll panel above it on one of this object's
// children: the panel moves so the child sits at the centre of its clip region (at once; there is no spring
// animation), then onCenter runs with the child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	[System.NonSerialized] GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	Vector3 PanelCenter(UIPanel panel)
	{
		Vector4 clip = panel.finalClipRegion;
		return panel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f));
	}

	// Centres on the switched-on child nearest the panel's centre.
	public void Recenter()
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		Vector3 center = panel != null ? PanelCenter(panel) : transform.position;
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel != null)
		{
			Transform pt = panel.transform;
			Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(PanelCenter(panel));
			offset.z = 0f;
			pt.localPosition -= offset;
			panel.clipOffset += new Vector2(offset.x, offset.y);
		}
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}

	public void CenterOnWithOutSpring(Transform target)
	{
		CenterOn(target);
	}
}
