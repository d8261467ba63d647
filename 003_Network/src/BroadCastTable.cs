/*
 * Shows broadcast messages as labels cloned from a template under this object. It keeps at most
 * MaxLabel of them in creation order and removes each one after it has been shown for stayTime
 * seconds of real time. New text evicts the oldest label when the list is full, then the UITable,
 * if present, re-lays out the rows.
 */
using System.Collections.Generic;
using UnityEngine;

class BroadCastTable : MonoBehaviour 
{
    public int MaxLabel;
    public float stayTime;
    public GameObject template;
    private UITable m_Table;

    private void Awake()
    {
        m_Table = gameObject.GetComponent<UITable>();
    }

    void Update()
    {
        for(int i = 0 ; i < labelDic.Count ; ++i)
        {
            float curTime = Time.realtimeSinceStartup;
            // Real time ignores Time.timeScale, so labels still expire while the game is paused.
            if (curTime - labelDic[i].Key >= stayTime)
            {
                DestroyImmediate(labelDic[i].Value);
                labelDic.RemoveAt(i);
            }
        }
    }

    public void AddBroadcastText(string text)
    {
        if(labelDic.Count < MaxLabel)
        {
            CreatNewLabel(text);
        }
        else
        {
            // Labels are appended, so index 0 is the oldest; e.g. with MaxLabel 3 and three shown,
            // a fourth text destroys the first and then adds its own.
            DestroyImmediate(labelDic[0].Value);
            labelDic.RemoveAt(0);
            CreatNewLabel(text);
        }
        if(null != m_Table)
        {
            m_Table.Reposition();
        }
    }

    public void ClearAllText()
    {
        foreach(var nowPair in labelDic)
        {
            DestroyImmediate(nowPair.Value);
        }   
        labelDic.Clear();
    }

    private void CreatNewLabel(string text)
    {
        GameObject newLabel = NGUITools.AddChild(gameObject, template);
        UILabel currentLabel = newLabel.GetComponent<UILabel>();
        currentLabel.text = text;
        newLabel.SetActive(true);
        float curTime = Time.realtimeSinceStartup;
        labelDic.Add(new KeyValuePair<float,GameObject>(curTime, newLabel));
    }

    /// <summary>
    /// Pairs of creation time and label object, oldest first; eviction relies on this order.
    /// </summary>
    private List<KeyValuePair<float, GameObject>> labelDic = new List<KeyValuePair<float, GameObject>>();
}
