/*
 * Queues picked-up items and shows them one at a time in the label under the "sample" child, each
 * for stayTime seconds. Awake finds the label, and AddPickUpItem appends entries only when that
 * label exists. LateUpdate looks only at the head of the queue: it removes the head once its time
 * is up and starts showing the next one. When the last entry expires, the sample object is hidden.
 * OnEnable hides the sample until an entry starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//  拾取时，在上方公告栏显示拾取物品名称
public class PickUpShow : MonoBehaviour
{
    public float stayTime = 0f;     //显示时间
    Camera uiCamera = null;

    UILabel itemLabel;
    GameObject sampleObj;
    /// <summary>
    /// bStart is set once an entry is on screen, and startTime records when that happened.
    /// </summary>
    protected class EntryData
    {
        public UInt32   baseId;
        public UInt32   num;

        public float    startTime;
        public bool     bStart;
    }
    List<EntryData> itemList = new List<EntryData>();
    
    void Awake()
    {
        if(null == uiCamera)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        sampleObj = CoreUtility.findGameObject( gameObject, "sample" );
        if ( null != sampleObj )
        {
            GameObject textObj = CoreUtility.findGameObject( sampleObj, "text" );
            if ( null != textObj )
            {
                itemLabel = textObj.GetComponent<UILabel>();
            }
        }
    }
    
    void OnEnable()
    {
        if ( null != sampleObj )
        {
            sampleObj.SetActive( false );
        }
    }

    void LateUpdate()
    {
        if (itemList.Count > 0)
        {
            float fNow = Time.realtimeSinceStartup;
            EntryData entry = itemList[0];
            // Uses real time, so the display is unaffected by Time.timeScale. Only the head entry
            // can expire.
            if (entry.bStart && fNow - entry.startTime > stayTime)
            {
                //删除一个元素
                itemList.RemoveAt(0);

                // The next entry is started in the same frame by the block below.
                if (itemList.Count > 0)
                {
                    entry = itemList[0];
                }
                else
                {
                    //  Clear之后一定要隐藏
                    sampleObj.SetActive(false);
                    return;
                }
            }

            // Starting an entry activates the sample and writes its text once. The label is not
            // refreshed after that.
            if (false == entry.bStart)
            {
                entry.bStart = true;
                entry.startTime = fNow;

                sampleObj.SetActive(true);
                ResetContent(entry);
            }
        }
    }

    /// <summary>
    /// 添加拾取物品记录
    /// </summary>
    /// <param name="itemBaseId">物品ID</param>
    /// <param name="num"></param>
    public void AddPickUpItem(UInt32 itemBaseId, UInt32 num)
    {
        // Without a label every entry is dropped, so the queue stays empty.
        if (null == itemLabel)
            return ;

        EntryData data = new EntryData();
        data.baseId = itemBaseId;
        data.num = num;
        data.startTime = 0f;
        data.bStart = false;

        itemList.Add( data );
    }

    /// <summary>
    /// 重新设置datalist中存储的内容
    /// </summary>
    /// <param name="data"></param>
    void ResetContent(EntryData data)
    {
        if (null == data)
            return;

        if (null == itemLabel)
            return ;

        ItemDataEntry itemDataEntry = RCD.ItemDataEntry( data.baseId );
        if ( null == itemDataEntry )
        {
            return ;
        }

        // The text is the localized "Instance_Get" prefix, then the quality colour code, then the
        // item name in brackets.
        itemLabel.text = Localization.Get("Instance_Get") + ColorStringUtil.GetColorByPropQualityType((ItemQualityType)itemDataEntry.Quality) + "[" + itemDataEntry.Name + "]";
    }

    public void Clear()
    {
        // Only empties the queue. The sample object's active state is left as it is.
        itemList.Clear();
    }

}
