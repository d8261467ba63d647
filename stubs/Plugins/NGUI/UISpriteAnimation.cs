// Stand-in for the NGUI library: UISpriteAnimation, steps the UISprite on its object through the atlas sprites
// whose names start with namePrefix (in name order), framesPerSecond a second, looping when loop is set.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frame list is built only in Start, on a change of namePrefix and on RebuildSpriteList, so a
/// sprite that changes atlas keeps the old names until RebuildSpriteList runs; without loop, play
/// stops on the last frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;

	[System.NonSerialized] UISprite mSprite;
	[System.NonSerialized] float mDelta = 0f;
	[System.NonSerialized] int mIndex = 0;
	[System.NonSerialized] bool mActive = true;
	[System.NonSerialized] List<string> mSpriteNames = new List<string>();

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix == value) return;
			mPrefix = value;
			RebuildSpriteList();
		}
	}

	void Start() { RebuildSpriteList(); }

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (string name in mSprite.atlas.GetListOfSprites())
			if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix)) mSpriteNames.Add(name);
		mSpriteNames.Sort(string.CompareOrdinal);
	}

	public void Play() { mActive = true; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
