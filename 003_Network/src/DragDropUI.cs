/*
 * Shows a copy of the dragged UI object as a cursor that follows the mouse. SetCursor clears old
 * children, activates this object and instantiates the template as a child. It strips the copy's
 * DragDropBase components and colliders, so the copy takes no part in drag handling or collider
 * hits. Update repositions the cursor each frame while it is active, and ClearCursor hides it and
 * destroys the copy.
 */
using UnityEngine;

public class DragDropUI : MonoBehaviour
{
    public Camera DragCamera;
    private UISprite m_ItemIcon;
    private UILabel m_RBCount;
    private UILabel m_LTCount;

    private UISprite m_Background1;
    private UISprite m_Background2;

    public static DragDropUI Me;
    void Awake()
    {
        Me = this;

        m_ItemIcon = GetComponent<UISprite>();

        m_RBCount = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "RBCount");
        m_LTCount = CoreUtility.findGameObjectComponent<UILabel>(gameObject, "LTCount");
        m_Background1 = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "Background1");
        m_Background2 = CoreUtility.findGameObjectComponent<UISprite>(gameObject, "Background2"); 
        DragCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);       
    }
	void OnDestroy()
	{
		Me = null;
	}
    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            Vector3 pos = Input.mousePosition;

            if (null != DragCamera)
            {
                // Mouse pixels become 0..1 viewport coordinates for the drag camera. For example,
                // x 480 on a 960-wide screen gives 0.5, and positions off screen clamp to the
                // edge.
                pos.x = Mathf.Clamp01(pos.x / Screen.width);
                pos.y = Mathf.Clamp01(pos.y / Screen.height);
                transform.position = DragCamera.ViewportToWorldPoint(pos);

                if (DragCamera.orthographic)
                {
                    // With an orthographic camera, NGUI's half-pixel offset keeps the sprite
                    // aligned to pixels.
                    transform.localPosition = NGUIMath.ApplyHalfPixelOffset(transform.localPosition, transform.localScale);
                }
            }
            else
            {
                // Without a camera, the position is shifted so the screen centre becomes the
                // origin: (480, 270) on a 960x540 screen becomes (0, 0).
                pos.x = pos.x - Screen.width * 0.5f;
                pos.y = pos.y - Screen.height * 0.5f;
                transform.localPosition = NGUIMath.ApplyHalfPixelOffset(pos, transform.localScale);
            }
        }
    }

	void SetSprite (UISprite spr, UIAtlas atlas, string sprite)
	{
        // A null atlas or an empty name disables the sprite, but both values are still assigned.
        if (null == atlas || string.IsNullOrEmpty(sprite))
        {
            spr.enabled = false;
        }
        else
        {
            spr.enabled = true;
        }
        spr.atlas = atlas;
        spr.spriteName = sprite;
	}

	public void SetCursor (GameObject template)
	{
        if (null == template)
        {
            ClearCursor();
            return;
        }

        ClearCursor();
        gameObject.SetActive(true);
        CopyTemplate(template);
	}

    void CopyTemplate(GameObject template)
    {
        GameObject go = NGUITools.AddChild(gameObject, template);
        if (null != go)
        {
            go.SetActive(true);

            // The search starts from this object, but ClearCursor has already removed the other
            // children, so only the new copy is affected.
            DragDropBase[] list = gameObject.GetComponentsInChildren<DragDropBase>();
            int i = 0;
            for (int count = list.Length; i < count; ++i)
            {
                MonoBehaviour.DestroyImmediate(list[i]);
            }

            Collider[] list1 = gameObject.GetComponentsInChildren<Collider>();
            for (int j = 0, count = list1.Length; j < count; ++j)
            {
                MonoBehaviour.DestroyImmediate(list1[j]);
            }

            CoreUtility.clearLocalTransform(go.transform);
        }        
    }

	public void ClearCursor ()
	{
        gameObject.SetActive(false);
        CoreUtility.DestroyAllChildrenImmediate(gameObject);
	}
}

public class DragDropUIData
{
    public UIAtlas  IconAtlas;
    public string   IconSpriteName;
    public string   LTCount;
    public string   RBCount;
    public UIAtlas  BgAtlas1;
    public string   BgAtlas1SpriteName;
    public UIAtlas  BgAtlas2;
    public string   BgAtlas2SpriteName;
}
