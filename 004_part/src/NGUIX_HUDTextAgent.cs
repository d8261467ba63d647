/*
 * Pools UILabel entries that float upward, leaving label content and placement to two delegates.
 * Add gets an entry from Create, which reuses one from mUnused when possible. It stores the text,
 * id and stay, lets InitEntryHandler set up the label and resorts mList by movementStart. Each
 * Update asks UpdateEntryPositionHandler to place the label, adds the curve offset, and sets alpha
 * and scale. It deletes the entry once it is past the longest of its three curves or the handler
 * returns false, so with no handler every entry goes on the first Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIX_HUDTextAgent : MonoBehaviour
{ 
	/// <summary>
	/// Called by Add with the new entry and the caller's uid so outside code can fill in the label.
	/// </summary>
	public delegate void InitEntryHandle(Entry entry, int uid);
	/// <summary>
	/// Places the entry's label for this frame; returning false makes Update delete the entry.
	/// </summary>
	public delegate bool UpdateEntryPosition(Entry entry, NGUIX_HUDTextAgent agent);
	public AnimationCurve offsetCurve = new AnimationCurve(	new Keyframe(0f, 0f), 
															new Keyframe(3f, 40f));
	public AnimationCurve alphaCurve = new AnimationCurve(	new Keyframe(1f, 1f), 
															new Keyframe(3f, 0f));
	public AnimationCurve scaleCurve = new AnimationCurve(	new Keyframe(0f, 0f), 
															new Keyframe(0.25f, 1f));
	[Range(0f,5f)]
	public float m_FontScale = 1f;
	public Camera uiCamera;
	public UILabel.Effect effect;
	
	private List<Entry> mList = new List<Entry>();
	private List<Entry> mUnused = new List<Entry>();

	public Vector2 m_OriginOffset;
	public int m_Depth;
	/// <summary>
	/// Gives each newly created label a distinct name.
	/// </summary>
	private int counter = 0;
	
	[System.NonSerialized]
	[HideInInspector]public InitEntryHandle InitEntryHandler = null;
	[System.NonSerialized]
	[HideInInspector]public UpdateEntryPosition UpdateEntryPositionHandler = null;


    /// <summary>
    /// time is spawn time, stay delays the offset and alpha curves, offset is this frame's upward
    /// shift, and val is the text Add stored.
    /// </summary>
    public class Entry
	{
		public float time;
		public float stay;
		public float movementStart { get { return time + stay; } }
		public float offset;

		public string val = "";
		public UILabel label;
		public ulong id;
    }
    

    private static int Comparison(Entry a, Entry b)
    {
        if (a.movementStart < b.movementStart) return -1;
        if (a.movementStart > b.movementStart) return 1;
        return 0;
    }
    public bool isVisible { get { return !(mList.Count == 0); } }
	
	void Awake ()
	{
		if (null == uiCamera)        
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	Entry Create()
	{
		Entry ne; 
		
		if (mUnused.Count > 0)
		{
			ne = mUnused[mUnused.Count - 1];
			mUnused.RemoveAt(mUnused.Count - 1);
			ne.time = Time.realtimeSinceStartup;
			// Reused labels take the current m_Depth and a near-zero scale before being shown
			// again.
			ne.label.depth = m_Depth;
			ne.label.cachedTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			NGUITools.SetActive(ne.label.gameObject, true);
			ne.offset = 0;
			mList.Add(ne);
			return ne;
		}
		
		ne = new Entry();
		
		ne.time = Time.realtimeSinceStartup;
		// New labels are added as children of this object and use the component's effect style.
		ne.label = NGUITools.AddWidget<UILabel>(gameObject);
		ne.label.name = counter.ToString();
		ne.label.effectStyle = this.effect;
		ne.label.cachedTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		mList.Add(ne);
		++counter;
		return ne;
	}
	
	void Delete(Entry ent)
	{
		mList.Remove(ent);
		mUnused.Add(ent);
		NGUITools.SetActive(ent.label.gameObject, false);
	}
	
	public void Add(ulong id, string text, int uid, float stayDuration)
	{
		if (!enabled)
			return;

		float time = Time.realtimeSinceStartup;
		Entry ne = Create();
		ne.stay = stayDuration;
		ne.val = text;
		ne.id = id;
		if (null != this.InitEntryHandler)
			InitEntryHandler(ne, uid);
		mList.Sort(Comparison);
	}
	
	/// <summary>
	/// Disables each label but keeps its entry in mList, dropping only entries whose label is gone;
	/// Update re-enables labels that are still playing.
	/// </summary>
	void OnDisable()
	{
		for (var i = mList.Count; i > 0;)
		{
			Entry ent = mList[--i];
			if (ent.label != null)
			{
				ent.label.enabled = false;
			}
			else
				mList.RemoveAt(i);
		}
	}
	
	void Update()
	{
		float time = Time.realtimeSinceStartup;
		
		Keyframe[] offKey = offsetCurve.keys;
		Keyframe[] alphaKey = alphaCurve.keys;
		Keyframe[] scaleKey = scaleCurve.keys;
		
		float offsetDuration = offKey[offKey.Length - 1].time;
		float playDuration1 = alphaKey[alphaKey.Length - 1].time;
		float scaleDuration1 = scaleKey[scaleKey.Length - 1].time;
		// With the default curves this lifetime is 3 s after movementStart.
		float maxPlayTime = Mathf.Max(scaleDuration1, Mathf.Max(offsetDuration, playDuration1));

		for (int i = mList.Count; i > 0;)
		{
			Entry ent = mList[--i];
			
			float deltaTime = time - ent.movementStart;
			ent.offset = offsetCurve.Evaluate(deltaTime);
			
			if (!UpdatePosition(ent))
			{
				Delete(ent);
				continue;
			}
			
			// The offset is added on top of the position the handler just set.
			ent.label.cachedTransform.localPosition 
				+= new Vector3(0, ent.offset, 0);
		
			ent.label.alpha = alphaCurve.Evaluate(deltaTime);

			// Scale is timed from spawn, not movementStart.
			float xs = scaleCurve.Evaluate(time - ent.time) * m_FontScale;
			if (xs < 0.001f)
				xs = 0.001f;
			ent.label.cachedTransform.localScale = new Vector3(xs, xs, xs);
			
			if (deltaTime > maxPlayTime)
			{
				Delete(ent);
				continue;
			}
			else
			{
				ent.label.enabled = true;
				continue;
			}
		}
	}
	
	
	/// <summary>
	/// Returns false when no handler is set, which makes Update delete the entry.
	/// </summary>
	bool UpdatePosition(Entry ne)
	{
		if (UpdateEntryPositionHandler != null)
			return UpdateEntryPositionHandler(ne, this);
		return false;
	}
}
