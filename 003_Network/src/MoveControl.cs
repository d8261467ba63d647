/*
 * Moves the joystick icon toward the current touch, projected onto its parent's plane and capped
 * at m_MaxRadius. It then writes the direction angle and a 0-to-1 intensity into the shared
 * JoyStick state.
 */
using UnityEngine;

public class MoveControl : MonoBehaviour
{
    public float m_MaxRadius = 80.0f;		//摇杆位移的最大半径，该值大于等于摇杆背景高的一半时比较好
    public Vector3 m_StartTouchPos = Vector3.zero;		//记录拖动时第一个触摸点位置
    public Vector3 get_hit_point()
    {
        Vector3 screenPos = (Vector3)UICamera.currentTouch.pos;
        Plane plane = new Plane(transform.parent.rotation * Vector3.back, transform.parent.position);
        Ray ray = NGUITools.FindCameraForLayer(gameObject.layer).ScreenPointToRay(screenPos);
        float dis = 0;
        if (plane.Raycast(ray, out dis))
        {
            // The hit is returned in the parent's local space, the same space as the icon's
            // localPosition. A ray parallel to the plane yields zero.
            return transform.parent.InverseTransformPoint(ray.GetPoint(dis));
        }
        return Vector3.zero;
    }

    //设置JoyStickIcon的位置
    public void SetJoyStickIconPosition()
    {
        Vector3 delta = get_hit_point() - m_StartTouchPos;
        delta.z = 0.0f;

        float magnitude = delta.magnitude;

        // Example: with a radius of 80, a delta of (120, 160) has length 200 and is rescaled to
        // (48, 64), keeping its direction.
        if (magnitude > m_MaxRadius)
        {            
            //设置该位移的长度为m_MaxRadius
            delta.Normalize();
            delta *= m_MaxRadius;

            //设置新的位置
            transform.localPosition = delta;
        }
        else
        {
            transform.localPosition = delta;
        }
        //计算位移方向的角度
        SetJoyStickForward();
    }

    void SetJoyStickForward()
    {
        Vector2 joyStickPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);

        //计算出摇杆的力度，当Intensity = 1；表示最大；为0时表示没有方向
        JoyStick.Intensity = Mathf.Clamp01(joyStickPosition.magnitude / m_MaxRadius);
        JoyStick.ForwardAngle = JoyStick.DirToJoyStickAngle(joyStickPosition);
    }
}
