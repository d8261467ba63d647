/*
 * Instantiates each prefab in m_Prefabs as a child, active or inactive by m_Active, at Awake,
 * Start or the first Update. It can then reposition the nearest UITable and reset the parent
 * UIScrollView. Because it destroys itself right after creating, even OnUpdate creates only once.
 */
using UnityEngine;

[AddComponentMenu("NGUIX/CreateAsChildren")]
public class NGUIX_CreateAsChildren : MonoBehaviour {
	public UnityEngine.GameObject[] m_Prefabs;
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
		foreach (GameObject prefab in m_Prefabs)
		{
			GameObject obj = NGUITools.AddChild(gameObject, prefab);
			obj.SetActive(m_Active);
		}

        if (m_UpdateUITable)
        {
            // A UITable on this object is used before one further up the hierarchy.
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
		// A null or empty prefab list removes the component at once, before any creation point
		// runs.
		if (null == m_Prefabs || m_Prefabs.Length <= 0)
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
