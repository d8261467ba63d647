/*
 * Instantiates m_Prefab Count times as children, active per m_Active, at Awake, Start or the first
 * Update. It can reposition the nearest UITable and reset the parent UIScrollView. It then
 * destroys itself, so it creates only once.
 */
using UnityEngine;

[AddComponentMenu("NGUIX/RepeatCreateAsChildren")]
public class NGUIX_RepeatCreateAsChildren : MonoBehaviour {
    public int Count;
	public GameObject m_Prefab;
	public bool m_Active;
	public enum CreateTime
	{
		OnAwake,
		OnStart,
		OnUpdate
	};
	public CreateTime m_CreateTime;
    public bool m_UpdateUITable;
    public bool m_UpdateParentScrollView;
	void CreatePrefabs()
	{
        for (int i = 0; i < Count; ++i)
		{
            GameObject obj = NGUITools.AddChild(gameObject, m_Prefab);
			obj.SetActive(m_Active);
		}

        if (m_UpdateUITable)
        {
            // A UITable on this object is used before one found among the parents.
            UITable table = GetComponent<UITable>();
            if (table)
            {
                table.Reposition();
            }
            else
            {
                table = GetComponentInParent<UITable>();
                if (table)
                {
                    table.Reposition();
                }
            }
        }

        if (m_UpdateParentScrollView)
        {
            UIScrollView scrollView = GetComponentInParent<UIScrollView>();
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }
	
		DestroyImmediate(this);
    }
  
	// Use this for initialization
	void Awake () {
        // A null prefab or a Count of zero or less removes the component before anything is
        // created.
        if (null == m_Prefab || Count <= 0)
		{
			DestroyImmediate(this);
			return;
		}
		if (CreateTime.OnAwake == m_CreateTime)
		{
			CreatePrefabs();
		}
	}

	void Start () {
		if (CreateTime.OnStart == m_CreateTime)
		{
			CreatePrefabs();
		}
	}

	void Update () {
		if (CreateTime.OnUpdate == m_CreateTime)
		{
			CreatePrefabs();
		}
    }
}
