/*
 * Places an on-screen joystick. On press, the background appears where the touch meets this
 * object's plane and the icon is centered. Drags move the icon through the MoveControl that Awake
 * adds, but only after OnDragStart sets the shared JoyStick.IsDraging flag. Release or drag end
 * calls Reset, which clears that shared state and hides the background.
 */
using UnityEngine;

//设置摇杆的位置
public class JoyStickPositionControl : MonoBehaviour {
	GameObject JoyStickBackground;
    GameObject JoyStickIcon;
    MoveControl m_MoveControl;

    void Awake()
    {
        JoyStickBackground = CoreUtility.findGameObject(gameObject, "JoyStickBackground");
        JoyStickIcon = CoreUtility.findGameObject(gameObject, "JoyStickIcon");
        if (JoyStickIcon)
        {
            // MoveControl is added at runtime, so OnDrag can move the icon only when a child named
            // JoyStickIcon was found.
            m_MoveControl = JoyStickIcon.AddComponent<MoveControl>();
        }
    }

    void Reset()
    {
        // Clearing the shared flag makes later OnDrag calls return early, and zeroing the angle
        // drops any direction left over from the drag.
        JoyStick.IsDraging = false;
        JoyStick.ForwardAngle = 0.0f;
        JoyStickBackground.SetActive(false);
        JoyStickIcon.transform.localPosition = Vector3.zero;
    }

    //手指按下时的回调
    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            Vector3 screenPos = (Vector3)UICamera.currentTouch.pos;
            // The plane faces back along this object's rotation and passes through its position.
            // The hit point is converted into this object's local space, and a ray parallel to the
            // plane puts the background at local zero.
            Plane plane = new Plane(gameObject.transform.rotation * Vector3.back, gameObject.transform.position);
            Ray ray = NGUITools.FindCameraForLayer(JoyStickBackground.layer).ScreenPointToRay(screenPos);
            float dis = 0;
            if (plane.Raycast(ray, out dis))
            {                
                JoyStickBackground.transform.localPosition = gameObject.transform.InverseTransformPoint(ray.GetPoint(dis));
            }
            else
            {
                JoyStickBackground.transform.localPosition = Vector3.zero;
            }
            JoyStickBackground.SetActive(true);
            JoyStickIcon.transform.localPosition = Vector3.zero;
        }
        else
        {
            Reset();
        }

    }

    #region 拖动回调
    //拖动之前的回调函数
    void OnDragStart()
    {
        //记录拖动的状态
        JoyStick.IsDraging = true;
    }

    //摇杆手指拖动时的回调函数
    void OnDrag(Vector2 delta)
    {
        if (!JoyStick.IsDraging)
        {
            return;
        }

        //计算设置摇杆icon的位置
        if (m_MoveControl)
        {
            m_MoveControl.SetJoyStickIconPosition();
        }
    }

    //拖动结束时的回调函数
    void OnDragEnd()
    {
        Reset();
    }
    #endregion
}
