/*
 * Turns a short one-finger tap on the game world into a click event on this entity. LateUpdate
 * skips frames where UI has focus, the pointer is over UI, input is turned off or the joystick is
 * being dragged. It records where and when a single touch went down, and on release within 0.2
 * seconds and 20 pixels it calls _InputClickScene. That method raycasts from the main camera and,
 * by the layer struck, triggers OnTouchClickScene with the hit or OnTouchClickEntity with the
 * entity id.
 */
using UnityEngine;


class MainPlayerInputComponent : EntityComponent
{
    //点击间隔,暂定0.2秒
    public const float MOUSE_CLICK_INTERVAL = 0.2f;

    //距离误差时间
    public const float MOUSE_POS_DISTANCE = 20.0f;//像素不会是float但一样,保持逻辑统一

    //是否响应点击消息
    public static bool ENABLE = true;

    //触点按下时
    private Vector3 m_LastTouchPosition = Vector3.zero;
    //最后响应的时间
    private float m_LastTouchTime = 0.0f;
    //全局射线碰撞层级
    private int m_SceneRayCastMask = 0;

    void LateUpdate()
    {
        if (InputUtil.IsUIFocus)
            return;

        if (UICamera.isOverUI)
            return;

        if (!ENABLE)
            return;

        //按下时间规避的问题
        if (JoyStick.IsDraging)
            return;

        if (InputUtil.has_touch_down())
        {
            // A second finger clears the cached touch, so its later release fails the 0.2 second
            // interval check, except within the first 0.2 seconds after start.
            if (InputUtil.get_touch_count() > 1)
            {
                m_LastTouchPosition = Vector3.zero;
                m_LastTouchTime = 0.0f;
            }
            else
            {
                //缓存当前触点数据
                m_LastTouchPosition = InputUtil.get_touch_pos();
                m_LastTouchTime = Time.realtimeSinceStartup;
            }
            return;
        }
        float time = Time.realtimeSinceStartup;
        // Example: down at 10.00 s and up at 10.15 s passes the interval, and the 20 pixel
        // distance test then decides. Either way the cache is reset, so one press gives at most
        // one click.
        if (InputUtil.has_touch_up() && (time - m_LastTouchTime < MOUSE_CLICK_INTERVAL))
        {
            if (Vector3.Distance(m_LastTouchPosition, InputUtil.get_touch_pos()) < MOUSE_POS_DISTANCE)
            {
                this._InputClickScene();
            }

            m_LastTouchPosition = Vector3.zero;
            m_LastTouchTime = 0.0f;
        }
    }

    private void _InputClickScene()
    {
        if (null == Camera.main)
            return;

        // The mask is built on the first click and kept; 0 marks it as not yet built.
        if (m_SceneRayCastMask == 0)
            m_SceneRayCastMask = LayerDefine.MakeMask(new string[] { "Default", "Entity", "AirWall" });

        RaycastHit hit;
        Ray click_ray = Camera.main.ScreenPointToRay(InputUtil.get_touch_pos());
        // Only hits within 100 units on these three layers count, so an AirWall hit stops clicks
        // on whatever lies behind it.
        if (!Physics.Raycast(click_ray, out hit, 100, m_SceneRayCastMask))
            return;

        if (null == hit.transform || null == hit.collider)
            return;
        int layer = hit.transform.gameObject.layer;

        if (layer == LayerMask.NameToLayer("AirWall"))//看不到
            return;

        if (layer == LayerMask.NameToLayer("Default"))//场景、没得建
        {
            TriggerEvent((int)EntityEvent.OnTouchClickScene, hit);
            return;
        }

        if (layer == LayerMask.NameToLayer("Entity"))
        {
            // The hit transform on the Entity layer must carry an EntityBaseComponent for its id
            // to be read.
            ulong id = hit.transform.GetComponent<EntityBaseComponent>().EntityID;
            TriggerEvent((int)EntityEvent.OnTouchClickEntity, id);
        }
    }
}
