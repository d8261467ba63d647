/*
 * Shows floating text bubbles above entities. OnNpcTalkBubble receives an entity id and text pair:
 * non-empty text creates or updates a clone of a hidden label template under Content, and empty
 * text destroys that entity's bubble. OnEntityShutDown sends an empty pair so the bubble of a
 * removed entity goes away. m_DicTextTemplate maps each entity id to its bubble, and
 * UpdateAfterCamera moves every bubble to its entity's projected position. Entering a run handler
 * or disabling the panel destroys all bubbles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protocol;

public class NpcTalkBubblePanel : PanelBase
{
    public static NpcTalkBubblePanel Me;

	public GameObject m_TextTemplate;
	public GameObject m_Content;

    // hud相机
    private UnityEngine.Camera uiCamera;
    // 文字模板字典
    private Dictionary<ulong, NGUIX_UIUserData> m_DicTextTemplate = new Dictionary<ulong, NGUIX_UIUserData>();

    public NpcTalkBubblePanel()
    {
        Me = this;

        // Registered in the constructor, so bubble events arrive even while the panel is hidden.
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.RunHandler_Enter, OnRunHandlerEnter);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnNpcTalkBubble, OnNpcTalkBubble);
        TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.OnEntityShutDown, OnEntityShutDown);
    }



    protected override void OnPanelAttach()
    {

        IsNeedShowPlayerCurrency = false;
        base.OnPanelAttach();

        UIItemGridAgent[] componentsInChildren = gameObject.GetComponentsInChildren<UIItemGridAgent>(true);
        foreach (UIItemGridAgent ugrid_agent in componentsInChildren)
        {
            UIItemGrid uig = CoreUtility.AttachUniqueComponent<UIItemGrid>(ugrid_agent.gameObject);
            if (null != uig)
            {
                uig.CopyFromAgent();
            }
        }

        // The UI camera is looked up once and reused to place bubbles in UpdatePosition.
        if ( null == uiCamera)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        m_TextTemplate = CoreUtility.findGameObjectX(gameObject, "_Template.TextTemplate");
        // The template stays hidden; only the activated clones are visible.
        m_TextTemplate.SetActive(false);
        m_Content = CoreUtility.findGameObject(gameObject, "Content");
        
    }

    public override void OnDisable()
    {
        // The map is cleared together with destroying the clones, so no entry refers to a
        // destroyed object.
        m_DicTextTemplate.Clear();
        CoreUtility.DestroyAllChildrenImmediate(m_Content);
        base.OnDisable();
    }

    private void OnRunHandlerEnter(object arg)
    {
        // The values are copied before Clear so the objects can still be destroyed afterwards.
        List<NGUIX_UIUserData> listUserDatas = new List<NGUIX_UIUserData>(m_DicTextTemplate.Values);
        m_DicTextTemplate.Clear();

        foreach( var it in listUserDatas)
        {
            GameObject.DestroyImmediate(it.gameObject);
        }

        this.ShowPanel();
    }

    private void OnEntityShutDown(object arg)
    {
        ulong entity_id = (ulong)arg;
        // An id of 0 is ignored.
        if (0 == entity_id)
        {
            return;
        }

        KeyValuePair<ulong, string> text_kv = new KeyValuePair<ulong, string>(entity_id, string.Empty);
        OnNpcTalkBubble(text_kv);
    }

    private void OnNpcTalkBubble(object arg)
    {
        if (null == gameObject)
        {
            return;
        }

        KeyValuePair<ulong, string> text_kv = (KeyValuePair<ulong, string> )arg;
        NGUIX_UIUserData user_data = null;

        // 找到
        if (m_DicTextTemplate.TryGetValue(text_kv.Key, out user_data))
        {
            // 文字为空,删除
            if (string.IsNullOrEmpty(text_kv.Value))
            {
                // A stored null entry is simply removed.
                if (null != user_data)
                {
                    GameObject.DestroyImmediate(user_data.gameObject);
                }

                m_DicTextTemplate.Remove(text_kv.Key);
                return;
            }

            // A null stored entry is recreated in place.
            if (null == user_data)
            {
                user_data = CreateNewText();
                if (null == user_data)
                {
                    return;
                }

                user_data.LongValue = (long)text_kv.Key;
                m_DicTextTemplate[text_kv.Key] = user_data;
            }

            // An existing bubble only gets its text changed; its position is left to
            // UpdateAfterCamera.
            SetText(user_data, text_kv.Value);
            return;
        }

        // Empty text for an entity without a bubble does nothing.
        if ( string.IsNullOrEmpty(text_kv.Value))
        {
            return;
        }

        user_data = CreateNewText();
        if (null == user_data)
        {
            return;
        }

        user_data.LongValue = (long)text_kv.Key;
        m_DicTextTemplate[text_kv.Key] = user_data;

        SetText(user_data, text_kv.Value);

        // A new bubble is placed at once so it does not show at the origin until the next update.
        UpdatePosition(user_data);
    }

    private NGUIX_UIUserData CreateNewText()
    {
        GameObject obj_template = GameObject.Instantiate(m_TextTemplate) as GameObject;
        if (null != obj_template)
        {

            // The clone is parented to Content, then its local transform is reset.
            obj_template.transform.parent = m_Content.transform;
            obj_template.SetActive(true);
            CoreUtility.clearLocalTransform(obj_template.transform);
            return obj_template.AddComponent<NGUIX_UIUserData>();
        }
        return null;
    }

    private void SetText(NGUIX_UIUserData user_data, string text)
    {
        UILabel label = user_data.GetComponent<UILabel>();
        if (null == label)
        {
            return;
        }

        // Text passes through the subtitle panel's text replacement before display.
        label.text = OperaSubtitlePanel.ReplaceTransText(text);
    }

    public void UpdateAfterCamera()
    {
        foreach( NGUIX_UIUserData it in m_DicTextTemplate.Values)
        {
            UpdatePosition(it);
        }
    }

    private void UpdatePosition(NGUIX_UIUserData user_data)
    {
        UnityEngine.Vector3 worldPos = EntityUtil.GetEntityPosition((ulong)user_data.LongValue);
        // A zero position is treated as an entity not found, and the bubble is left where it is.
        if (UnityEngine.Vector3.zero == worldPos)
        {
            return;
        }

        try
        {
            // Raised 2.8 units above the entity's position before projecting.
            worldPos.y += 2.8f;

            // Projects through the main camera to screen space, then back into world space with
            // the UI camera.
            worldPos = UnityEngine.Camera.main.WorldToScreenPoint(worldPos);
            // 默认ui_camera
            worldPos = uiCamera.GetComponent<UnityEngine.Camera>().ScreenToWorldPoint(worldPos);

            Transform tsf = user_data.transform;
            tsf.position = worldPos;
            Vector3 _localPos = tsf.localPosition;
            // Local x and y are floored to whole units, and z is set to 0.
            _localPos.x = Mathf.FloorToInt(_localPos.x);
            _localPos.y = Mathf.FloorToInt(_localPos.y);
            _localPos.z = 0;
            tsf.localPosition = _localPos;
            tsf.localScale = Vector3.one;
        }
        catch (System.Exception)
        {
            // Any exception leaves the bubble at its previous position.
            return;
        }
        
    }
}
