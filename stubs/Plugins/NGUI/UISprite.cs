// Stand-in for the NGUI library: UISprite, a widget showing one sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	// Sizes the widget to the sprite's pixel size when the atlas knows it.
	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null || sp.width <= 0 || sp.height <= 0) return;
		width = sp.width;
		height = sp.height;
	}

	// Uses the named atlas, now if it is loaded, otherwise once the game has loaded it.
	public void requestAtlas(string atlasName)
	{
		NGUIX_AtlasHandle.Request(atlasName, delegate(string name, UIAtlas loaded)
		{
			if (this != null && loaded != null) atlas = loaded;
		});
	}
}
