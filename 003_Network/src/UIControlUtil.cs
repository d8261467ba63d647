/*
 * Null-tolerant helpers for NGUI widgets that sit under a root object. Most of them find a named
 * descendant through CoreUtility, fetch one component from it, and then set or read a single
 * property. A missing root, child or component makes setters return without effect and text
 * getters return an empty string, so callers need no null checks. The progress-bar helpers also
 * clamp values into 0..1 and adjust the foreground sprite's right edge.
 */
using UnityEngine;

public static class UIControlUtil
{
    #region 文本相关

    public static void SetLabelText(GameObject root, string ctrlName, string text)
    {
        if(null == root)
        {
            return;
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if(null == ctrlObj)
        {
            return;
        }

        UILabel targetLabel = ctrlObj.GetComponent<UILabel>();
        if(null == targetLabel)
        {
            return;
        }

        targetLabel.text = text;
    }

    public static string GetLabelText(GameObject root, string ctrlName)
    {
        if(null == root)
        {
            return "";
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if(null == ctrlObj)
        {
            return "";
        }

        UILabel targetLabel = ctrlObj.GetComponent<UILabel>();
        if(null == targetLabel)
        {
            return "";
        }

        return targetLabel.text;
    }

    #endregion

    #region 输入框

    public static void SetInputText(GameObject root, string ctrlName, string text)
    {
        if(null == root)
        {
            return;
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if(null == ctrlObj)
        {
            return;
        }

        UIInput input = ctrlObj.GetComponent<UIInput>();
        if(null == input)
        {
            return;
        }

        input.value = text;
    }

    public static string GetInputText(GameObject root, string ctrlName)
    {
        if(null == root)
        {
            return "";
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if(null == ctrlObj)
        {
            return "";
        }

        UIInput input = ctrlObj.GetComponent<UIInput>();
        if(null == input)
        {
            return "";
        }

        return input.value;
    }
    #endregion

    #region 图片
    /// <summary>
    /// An empty atlas or sprite name clears the sprite and hides it. An atlas that PanelManager
    /// cannot find only hides the widget and keeps its previous atlas and sprite.
    /// </summary>
    public static void SetSprite(GameObject root, string childName, string atlas, string sprite)
    {
        if(null == root)
        {
            return;
        }

        UISprite image = CoreUtility.findGameObjectComponentX<UISprite>(root, childName);
        if(null == image)
        {
            return;
        }

        if ("" == atlas || "" == sprite) 
        {
            image.spriteName = "";
            image.atlas = null;
            image.enabled = false;
            return;
        }

        UIAtlas textureAtlas = PanelManager.GetAtlas(atlas);
        if (null == textureAtlas)
        {
            image.enabled = false;
            return;
        }

        image.atlas = textureAtlas;
        image.spriteName = sprite;
        image.enabled = true;
    }
    #endregion

    #region 进度条相关

    public static void SetProgressBarPercent(GameObject root, string ctrlName, float value)
    {
        if(null == root)
        {
            return;
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if(null == ctrlObj)
        {
            return;
        }

        UISlider progressBar = ctrlObj.GetComponent<UISlider>();
        if(null == progressBar)
        {
            return;
        }

        // Values are clamped, so 1.3 shows as full and -0.2 as empty.
        progressBar.value = Mathf.Clamp01(value);
    }

    public static void SetProgressBarPercentAndSprite(GameObject root, string ctrlName, float value)
    {
        if(null == root)
        {
            return;
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if(null == ctrlObj)
        {
            return;
        }

        UISlider progressBar = ctrlObj.GetComponent<UISlider>();
        if(null == progressBar)
        {
            return;
        }

        progressBar.value = Mathf.Clamp01(value);
        // The right end of a sprite foreground is drawn sliced only at 1 or above, and is hidden
        // for any partial value. The test uses the unclamped value.
        if (null != progressBar.foregroundWidget && progressBar.foregroundWidget is UISprite)
        {
            (progressBar.foregroundWidget as UISprite).rightType = (value >= 1.0f ? (UIBasicSprite.AdvancedType.Sliced) : (UIBasicSprite.AdvancedType.Invisible));
        }
    }


    /// <summary>
    /// Like SetProgressBarPercentAndSprite, but for a partial value it also rescales the fill so
    /// that it is measured across the sprite's inner width, excluding the borders.
    /// </summary>
    public static void SetProgressBarPercentAndSpriteFix(GameObject root, string ctrlName, float value)
    {
        if (null == root)
        {
            return;
        }

        GameObject ctrlObj = CoreUtility.findGameObjectX(root, ctrlName);
        if (null == ctrlObj)
        {
            return;
        }

        UISlider progressBar = ctrlObj.GetComponent<UISlider>();
        if (null == progressBar)
        {
            return;
        }

        progressBar.value = Mathf.Clamp01(value);
        if (null != progressBar.foregroundWidget && progressBar.foregroundWidget is UISprite)
        {
            UISprite fgSprite = progressBar.foregroundWidget as UISprite;
            if (value >= 1.0f)
            {
                fgSprite.rightType = UIBasicSprite.AdvancedType.Sliced;
            }
            else
            {
                fgSprite.rightType = UIBasicSprite.AdvancedType.Invisible;

                UISpriteData spriteData = fgSprite.GetAtlasSprite();
                //因为这里设置进度条要按「像素」来！所以这里要重设value
                float pixValue = (((float)fgSprite.width * progressBar.value) - spriteData.borderLeft / 2f) / (fgSprite.width - spriteData.borderLeft - spriteData.borderRight);
                progressBar.value = Mathf.Clamp01(pixValue);
            }
        }
    }

    #endregion

    #region 图集工具
    /// <summary>
    /// Returns null when the item or its icon data is missing; otherwise it returns whatever
    /// PanelManager finds for the icon's image set.
    /// </summary>
    public static UIAtlas GetAtlas(ClientItemData itemData)
    {
        UIAtlas itemAtlas = null;
        if (itemData == null || itemData.IconData == null)
        {
            return itemAtlas;
        }
        itemAtlas = PanelManager.GetAtlas(itemData.IconData.Imageset);
        return itemAtlas;
    }
    #endregion

    #region 特效

    public static void PlaySpriteAnimationAndTweener( GameObject obj)
    {
        // The object is activated first because GetComponentsInChildren, called without
        // includeInactive, skips components on inactive objects. Each animation and tween is then
        // restarted from its beginning.
        obj.SetActive(true);

        UISpriteAnimation[] spriteAnimationCom = obj.GetComponentsInChildren<UISpriteAnimation>();
        foreach (UISpriteAnimation item in spriteAnimationCom)
        {
            item.ResetToBeginning();
            item.Play();
        }
        UITweener[] tweenCom = obj.GetComponentsInChildren<UITweener>();
        foreach (UITweener item in tweenCom)
        {
            item.ResetToBeginning();
            item.PlayForward();
        }
    }

    #endregion

    #region UIDragPanel
    /// <summary>
    /// Does nothing unless the root itself carries a UIDraggablePanel; children are not searched.
    /// </summary>
    public static void RepositionDragPanel(GameObject root)
    {
        if (null == root)
        {
            return;
        }

        UIDraggablePanel scrollView = root.GetComponent<UIDraggablePanel>();
        if(null != scrollView)
        {
            scrollView.ResetPosition();
        }
    }
    #endregion

    #region UIScrollView

    public static void RepositionUIScrollView(GameObject root)
    {
        if(null == root)
        {
            return;
        }

        UIScrollView scrollView = root.GetComponent<UIScrollView>();
        if(null == scrollView)
        {
            return;
        }

        scrollView.ResetPosition();
    }

    /// <summary>
    /// A child that cannot be found passes null, which RepositionUIScrollView ignores.
    /// </summary>
    public static void RepositionUIScrollViewInChildren(GameObject root, string name)
    {
        if(null == root
            || string.IsNullOrEmpty(name))
        {
            return;
        }

        RepositionUIScrollView(CoreUtility.findGameObjectX(root, name));
    }

	#endregion

	#region UITable

	/// <summary>
	/// Only a UITable on the root itself is repositioned.
	/// </summary>
	public static void RepositionTable (GameObject root)
	{
		if(null == root)
		{
			return;
		}

		UITable table = root.GetComponent<UITable>();
		if(null != table)
		{
			table.Reposition();
		}
	}

	public static void RepsotionTableInChildren (GameObject root, string name)
	{
		if(null == root
		    || string.IsNullOrEmpty(name))
		{
			return;
		}

		GameObject obj = CoreUtility.findGameObjectX(root, name);
		if(null != obj)
		{
			RepositionTable(obj);
		}
	}

	#endregion

	#region UILocalize
	/// <summary>
	/// Localize is called right after the key changes so that the label text updates immediately.
	/// </summary>
	public static void SetUILocalizeKey (GameObject root, string objName, string key)
	{
		if(null == root)
		{
			return;
		}

		GameObject obj = CoreUtility.findGameObjectX(root, objName);
		if(null == obj)
		{
			return;
		}

		UILocalize local = obj.GetComponent<UILocalize>();
		if(null == local)
		{
			return;
		}

		local.key = key;
		local.Localize();
	}
	#endregion
}
