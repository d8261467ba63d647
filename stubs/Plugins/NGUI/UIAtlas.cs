// Stand-in for the NGUI library: UIAtlas, a named set of sprites. Without art the atlas lists no sprites, and
// any name then gives a blank placeholder sprite of that name.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in spriteList)
			if (s != null && s.name == name) return s;
		if (spriteList.Count == 0) return new UISpriteData { name = name };
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<string> names = new List<string>();
		foreach (UISpriteData s in spriteList)
			if (s != null) names.Add(s.name);
		return names;
	}
}
