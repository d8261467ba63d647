/*
 * Shows floating numbers built from atlas digit sprites above world positions, pooling one
 * GameObject per number. Add gets an entry from Create, which reuses a hidden one from mUnused
 * when it can. NumToSpriteGrids and NumToSprite then lay out one sprite per digit under it, and
 * Add keeps mList sorted by the time movement starts. Each Update projects every entry's world
 * point into the UI camera and drives its offset, alpha and scale from the curves. Once the entry
 * outlives the latest of its x-offset, alpha and scale curves, Delete hides it and returns it to
 * the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirtFontText : MonoBehaviour
{
	/// <summary>
	/// Per-call display settings read by Add and NumToSprite: fontScale multiplies the entry's
	/// scale, atlas, fontColor and prefix pick and tint the digit sprites, and a non-empty frontSpr
	/// adds a leading sprite at child index 0.
	/// </summary>
	public class AirtTextInfo
	{
		public float fontScale;
		public Color fontColor;
		public UIAtlas atlas;
		public ulong id;
		public float xOffsetScale = 1f;
		public string frontSpr = "";
		public string prefix = "";
	}
    
	/// <summary>
	/// Offset and alpha curves are keyed in seconds since movementStart, which is spawn time plus
	/// stay. The last key times of xOffsetCurve, alphaCurve and scaleCurve bound how long an entry
	/// lives in Update.
	/// </summary>
	public AnimationCurve xOffsetCurve = new AnimationCurve(	new Keyframe(0f, 0f), 
																new Keyframe(3f, 40f));
	public AnimationCurve yOffsetCurve = new AnimationCurve(	new Keyframe(0f, 0f), 
																new Keyframe(3f, 40f));
	public AnimationCurve alphaCurve = new AnimationCurve(	new Keyframe(1f, 1f), 
															new Keyframe(3f, 0f));
	/// <summary>
	/// The default grows from 0 to full size over the first 0.25 s after spawn, timed from spawn
	/// whatever the stay is.
	/// </summary>
	public AnimationCurve scaleCurve = new AnimationCurve(	new Keyframe(0f, 0f), 
															new Keyframe(0.25f, 1f));
	[Range(0f,5f)]
	public float m_FontScale = 1f;
	[Range(0f,1f)]
	public float m_RandomOffset = 0.3f;

	public Camera uiCamera;
	
	/// <summary>
	/// mList holds entries being animated, and mUnused holds hidden entries whose GameObjects
	/// Create hands out again.
	/// </summary>
	private List<Entry> mList = new List<Entry>();
	private List<Entry> mUnused = new List<Entry>();

	public Vector2 m_OriginOffset;
	public int m_Depth;

	class DirUseInfo
	{
		public bool isUse;
		public FlyDirecion dir = FlyDirecion.Left_1;
	}
	private Dictionary<ulong, List<uint>> textShowPos = new Dictionary<ulong, List<uint>>();

	enum FlyDirecion
    {
		Left_1 = 1,
		Left_2,
		Left_3,
		Right_1,
		Right_2,
		Right_3,
    }

    /// <summary>
    /// Orders entries by movementStart, earliest first, for the sort in Add.
    /// </summary>
    private static int Comparison(Entry a, Entry b)
    {
        if (a.movementStart < b.movementStart) return -1;
        if (a.movementStart > b.movementStart) return 1;
        return 0;
    }

	/// <summary>
	/// One floating number: time is spawn time, stay delays movement, xOffset/yOffset are this
	/// frame's curve offsets, pos is the world anchor, and xOffsetScale sets drift side and
	/// strength.
	/// </summary>
	protected class Entry
	{
		public float time;
		public float stay;
		public float movementStart { get { return time + stay; } }
		
		public float xOffset;
		public float yOffset;
		
		public uint val;
		public GameObject damageObj;
		public UIWidget damageWidget;
		public float scale;
		
		public Vector3 pos = Vector3.zero;
		public ulong id;
        public float xOffsetScale;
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
			// Reused entries come off the end of mUnused, so RemoveAt shifts no other elements.
			ne = mUnused[mUnused.Count - 1];
			mUnused.RemoveAt(mUnused.Count - 1);
			ne.time = Time.realtimeSinceStartup;
			ne.damageObj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
			NGUITools.SetActive(ne.damageObj, true);
			ne.xOffset = 0;
			ne.yOffset = 0;
			mList.Add(ne);
			ne.damageObj.SetActive(true);
            // The old digit sprites are destroyed, so NumToSpriteGrids rebuilds every child of the
            // reused object.
            DestroyAllChildrenImmediate(ne.damageObj);
            return ne;
		}
		
		ne = new Entry();
		
		ne.time = Time.realtimeSinceStartup;
		ne.damageObj = new GameObject();
		var t = ne.damageObj.transform;
		t.parent = this.gameObject.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		// New entries take uiCamera's layer so that camera renders them, which needs Awake to have
		// found uiCamera first.
		ne.damageObj.layer = uiCamera.gameObject.layer;
		
		ne.damageWidget = ne.damageObj.AddComponent<UIWidget>();
		// The UITable arranges the digit children when NumToSpriteGrids calls Reposition.
		ne.damageObj.AddComponent<UITable>();
		
		// Starts at a near-zero scale, and Update sets the real scale from scaleCurve.
		ne.damageObj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		
		mList.Add(ne);
		return ne;
	}

	/// <summary>
	/// Splits num into decimal digits, most significant first, e.g. 507 → [5, 0, 7]. Each digit
	/// goes to a child named by its index, counted after the front sprite when there is one.
	/// </summary>
	void NumToSpriteGrids(Entry ne, uint num, AirtTextInfo effect)
	{
		if (ne == null || effect == null)
			return;

		if(null == ne.damageObj)
			return;

		// With a front sprite, child "0" holds it, and any numbered children after it are hidden
		// before the digits reactivate the ones they need.
		if(!string.IsNullOrEmpty(effect.frontSpr))
		{
			NumToSprite(ne.damageObj, 0, effect, false, 0);
			int i = 1;
			Transform curTransform = ne.damageObj.transform.Find(i.ToString());
			while(null != curTransform)
			{
				curTransform.transform.gameObject.SetActive(false);
				++i;
				curTransform = ne.damageObj.transform.Find(i.ToString());
			}
		}
		
		// Zero yields no digit sprites, so only the front sprite, if any, is shown.
		if (num != 0)
		{
			List<uint> grids = new List<uint>();
			while(num > 0)
			{
				uint grid = num % 10;
				num /= 10;
				grids.Insert(0, grid);
			}
			// For 507 with a front sprite the digits go to children "1", "2" and "3"; without one
			// they go to "0", "1" and "2".
			int first = string.IsNullOrEmpty(effect.frontSpr) ? 0 : 1;
			for(int i = 0, iMax = grids.Count; i < iMax; ++i)
			{
				NumToSprite(ne.damageObj, grids[i], effect, true, i + first);
			}

			// Hides every numbered child past the last one used, stopping at the first missing
			// index.
			int idx = grids.Count + first;
			Transform curTransform = ne.damageObj.transform.Find(idx.ToString());
			while(null != curTransform)
			{
				curTransform.transform.gameObject.SetActive(false);
				++idx;
				curTransform = ne.damageObj.transform.Find(idx.ToString());
			}
		}

		UITable table = ne.damageObj.GetComponent<UITable>();
		if(null != table)
			table.Reposition();
	}
	
	/// <summary>
	/// Finds or creates the child named idx, resets its transform under parentObj and adds a sprite
	/// from info.atlas at m_Depth. The sprite is the prefix plus the digit when isNum, otherwise
	/// frontSpr, and MakePixelPerfect sizes it to the atlas sprite.
	/// </summary>
	void NumToSprite(GameObject parentObj, uint num, AirtTextInfo info, bool isNum, int idx)
	{
		if(null == parentObj)
			return;


		GameObject newFont = null;
		Transform curTransform = parentObj.transform.Find(idx.ToString());
		if(null != curTransform)
		{
			newFont = curTransform.transform.gameObject;
			newFont.SetActive(true);
		}
		else
		{
			newFont = new GameObject();
			curTransform = newFont.transform;
		}

		newFont.name = idx.ToString();
		curTransform.parent = parentObj.transform;
		curTransform.localPosition = Vector3.zero;
		curTransform.localRotation = Quaternion.identity;
		curTransform.localScale = Vector3.one;
		newFont.layer = parentObj.layer;

		UISprite sprite = newFont.AddComponent<UISprite>(); 
		sprite.atlas = info.atlas;
		sprite.depth = m_Depth;
		if(isNum)
			sprite.spriteName = info.prefix + num.ToString();
		else
			sprite.spriteName = info.frontSpr;
		sprite.MakePixelPerfect();
		sprite.color = info.fontColor;
	}
	
	/// <summary>
	/// Moves the entry from mList to the pool and hides its GameObject; Update calls it while
	/// walking the list backwards.
	/// </summary>
	void Delete(Entry ent)
	{
		mList.Remove(ent);
		mUnused.Add(ent);
		if(ent != null)
		{
			ent.damageObj.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the number's GameObject, or null when the component is disabled or info is null.
	/// stayDuration holds the number in place before its offset and alpha curves start.
	/// </summary>
	public GameObject Add(Vector3 worldPos, uint num, AirtTextInfo info, float stayDuration)
	{
		if (!enabled || info == null)
			return null;

		float time = Time.realtimeSinceStartup;
		Entry ne = Create();
		ne.id = info.id;
		ne.damageObj.name = num.ToString();
		ne.stay = stayDuration;
		
		ne.val = num;
		ne.scale = info.fontScale;
		// Drift strength is random in [0.5, 1] and is negated half the time, since Random.Range(0,
		// 2) returns 0 or 1.
		ne.xOffsetScale = Random.Range(0.5f, 1f);
		if(1 == Random.Range(0, 2))
			ne.xOffsetScale *= -1;
		
		ne.pos = worldPos;

		NumToSpriteGrids(ne, num, info);
		
		// Restores the movementStart order after Create appended the new entry at the end.
		mList.Sort(Comparison);
		return ne.damageObj;
	}
	
	/// <summary>
	/// Hides each entry's object and moves it to mUnused, drops entries whose GameObject is gone,
	/// then empties mList so nothing animates while disabled.
	/// </summary>
	void OnDisable()
	{
		var i = mList.Count;

		while (i > 0)
		{
			Entry ent = mList[--i];
			if(ent.damageObj != null)
			{
				ent.damageObj.SetActive(false);
				mUnused.Add(ent);
			}else
			{
				mList.RemoveAt(i);
			}
		}
		mList.Clear();
	}
	
	void Update()
	{
		float time = Time.realtimeSinceStartup;
		
		Keyframe[] xoffKey = xOffsetCurve.keys;
		Keyframe[] yoffKey = yOffsetCurve.keys;
		Keyframe[] alphaKey = alphaCurve.keys;
		Keyframe[] scaleKey = scaleCurve.keys;
		
		float xOffsetDuration = xoffKey[xoffKey.Length - 1].time;
		float yOffsetDuration = yoffKey[yoffKey.Length - 1].time;
		float playDuration1 = alphaKey[alphaKey.Length - 1].time;
		float scaleDuration1 = scaleKey[scaleKey.Length - 1].time;
		// With the default curves this lifetime is 3 s after movementStart.
		float maxPlayTime = Mathf.Max(scaleDuration1, Mathf.Max(xOffsetDuration, playDuration1));
	
		var i = mList.Count;

		// Walking from the end lets Delete remove the current entry without skipping the next one.
		while (i > 0)
		{
			Entry ent = mList[--i];
			
			float deltaTime = time - ent.movementStart;
			ent.xOffset = xOffsetCurve.Evaluate(deltaTime);
			// With the default curves both offsets are 20 at 1.5 s. An xOffsetScale of -0.8 then
			// gives 16 units left, and the absolute value gives 16 units up.
			ent.xOffset *= ent.xOffsetScale;
			
			ent.yOffset = yOffsetCurve.Evaluate(deltaTime);
			ent.yOffset *= Mathf.Abs(ent.xOffsetScale);
			
			if (!UpdatePosition(ent))
			{
				Delete(ent);
				continue;
			}
			
			// Offsets are added after UpdatePosition has reset the object to its projected point
			// this frame, so they do not accumulate.
			ent.damageObj.transform.localPosition 
				+= new Vector3(ent.xOffset, ent.yOffset, 0);
			
			ent.damageWidget.alpha = alphaCurve.Evaluate(deltaTime);
			
			// Scale is timed from spawn rather than movementStart, so the pop-in plays during the
			// stay.
			float xs = scaleCurve.Evaluate(time - ent.time) * m_FontScale;
			
			// Clamped to 0.001 so the scale never reaches zero.
			if (xs < 0.001f)
				xs = 0.001f;
			
			ent.damageObj.transform.localScale = new Vector3(xs, xs, xs) * ent.scale;

			if (deltaTime > maxPlayTime)
			{
				Delete(ent);
				continue;
			}
			
		}
	}
	
	
	/// <summary>
	/// Projects pos, raised 2 world units, through Camera.main into viewport space and back out
	/// through uiCamera, then shifts it by m_OriginOffset. It floors local x and y to whole units
	/// and zeroes z. It always returns true, so entries end only through the lifetime check.
	/// </summary>
	bool UpdatePosition(Entry ne)
	{
		Vector3 tmpPos = ne.pos + Vector3.up * 2;
		Vector3 pos = Camera.main.WorldToViewportPoint(tmpPos);
		pos = uiCamera.GetComponent<Camera>().ViewportToWorldPoint(pos);
		pos.x += m_OriginOffset.x;
		pos.y += m_OriginOffset.y;
		
		ne.damageObj.transform.position = pos;
		
		pos = ne.damageObj.transform.localPosition;
		pos.x = Mathf.FloorToInt(pos.x);
		pos.y = Mathf.FloorToInt(pos.y);
		pos.z = 0f;
		ne.damageObj.transform.localPosition = pos;
		return true;
	}

    /// <summary>
    /// Copies the children to a list first so that unparenting and destroying them does not change
    /// the transform enumeration being walked.
    /// </summary>
    public static void DestroyAllChildrenImmediate(GameObject root)
    {
        if (null == root)
            return;
        var allChild = new List<GameObject>();
        foreach (Transform trans in root.transform)
            allChild.Add(trans.gameObject);
        for (int i = 0; i < allChild.Count; i++)
        {
            allChild[i].transform.parent = null;
            DestroyImmediate(allChild[i]);
            allChild[i] = null;
        }
        allChild.Clear();
    }

    private float PositionXScale(ulong id)
    {
        float xOffsetScale = 1f;
        return xOffsetScale;
    }
}
