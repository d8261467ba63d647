using UnityEngine;

/// <summary>
/// Shows the texture named TextureName on this object's UITexture. Textures are loaded and released
/// by name through LoadHandle and ReleaseHandle, which the game installs.
/// </summary>
public class NGUIX_UITextureHolder : MonoBehaviour
{
	public delegate void UITextureLoadedCallback(string textureName, Texture tex);
	public delegate void UITextureLoadHandler(string textureName, UITextureLoadedCallback callback);
	public delegate void UITextureReleaseHandler(string textureName, float releaseWaitTime);

	public static UITextureLoadHandler LoadHandle;
	public static UITextureReleaseHandler ReleaseHandle;

	public string TextureName = "";

	void Start()
	{
		if (!string.IsNullOrEmpty(TextureName) && null == GetComponent<UITexture>().mainTexture)
		{
			Request(TextureName);
		}
	}

	/// <summary>
	/// Releases the texture shown and asks for the named one; an empty name just clears it. The
	/// name already shown changes nothing.
	/// </summary>
	public void ChangeTexture(string textureName)
	{
		if (TextureName == textureName)
		{
			return;
		}
		Release();
		TextureName = textureName;
		GetComponent<UITexture>().mainTexture = null;
		if (!string.IsNullOrEmpty(textureName))
		{
			Request(textureName);
		}
	}

	void Request(string textureName)
	{
		if (null != LoadHandle)
		{
			LoadHandle(textureName, OnTextureLoaded);
		}
	}

	/// <summary>
	/// A texture that arrives after the name changed, or after the holder is gone, is not shown.
	/// </summary>
	void OnTextureLoaded(string textureName, Texture tex)
	{
		if (this && textureName == TextureName)
		{
			GetComponent<UITexture>().mainTexture = tex;
		}
	}

	void Release()
	{
		if (!string.IsNullOrEmpty(TextureName) && null != ReleaseHandle)
		{
			ReleaseHandle(TextureName, 0.0f);
		}
	}

	void OnDestroy()
	{
		Release();
	}
}
