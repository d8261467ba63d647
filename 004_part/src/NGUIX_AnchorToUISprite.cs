/*
 * Places this object at pixel (x, y) of AnchorSprite's atlas image, measured from the centre and
 * scaled to the widget's displayed size.
 */
using UnityEngine;

public class NGUIX_AnchorToUISprite : MonoBehaviour
{
    public UISprite AnchorSprite;
    public int x;
    public int y;
	void Start()
	{		
		Reposition();
	}
	
	[ContextMenu("Execute")]
    public void Reposition()
    {
        if (null == AnchorSprite)
            return;
        UISpriteData data = AnchorSprite.GetAtlasSprite();
        if (data == null)
            return;

        // E.g. x = 30 in a 120 px atlas sprite gives 30/120 - 0.5 = -0.25, which on a 200-wide
        // widget puts the object 50 units left.
        float grid_x = x / (float)(data.width) - 0.5f;
        float grid_y = y / (float)(data.height) - 0.5f;

        int width = (int)(grid_x * AnchorSprite.width);
        int height = (int)(grid_y * AnchorSprite.height);

        transform.localPosition = new Vector3(width, height, 0);
    }
    
}
