/*
 * Runs an orbit camera for editor use. In each Update it first applies right-drag to yaw and
 * pitch, then applies middle-drag to pan the focus point, then applies the scroll wheel to the
 * distance. Finally it places the camera on a sphere around FocusPosition and looks at it. Other
 * code can retarget the camera through the static Me reference and FocusTo.
 */
using UnityEngine;

//编辑器专用的相机控制器；
public class SDEditorCameraController : MonoBehaviour
{
    public static SDEditorCameraController Me;

    public Vector3 FocusPosition = Vector3.zero;
    public float m_YawAngle = -90;
    public float m_PitchAngle = 45;
    public  float m_Distance = 8;

    //上次鼠标位置，以决定相机运动；
    Vector2 m_OldRotateMousePos;
    Vector2 m_OldMoveMousePos;

    void Awake()
    {
        Me = this;
    }

    void OnDestroy()
    {
        Me = null;
    }

    public Camera CurCamera
    {
        get
        {
            return GetComponent<Camera>();
        }
    }
    
    //将屏幕坐标转换为真实世界坐标；
    Vector3 ScreenToWorld(Vector2 pos)
    {
        // The screen point is projected to a depth of m_Distance.
        return GetComponent<Camera>().ScreenToWorldPoint(new Vector3(pos.x, pos.y, m_Distance));
    }

    public void FocusTo(Vector3 pos)
    {
        // The distance falls back to 8.
        FocusTo(pos, 8);
    }
    public void FocusTo(Vector3 pos, float distance)
    {
        FocusPosition = pos;
        m_Distance = distance;
    }

    void UpdateCameraRotation()
    {
        //按下右键拖拽，有旋转效果；
        if (Input.GetMouseButtonUp(1))
        {
            // Release clears the anchor and press records it. While the button is held, each frame
            // applies the delta since the last frame: a 50-pixel move to the right adds 5 degrees
            // of yaw.
            m_OldRotateMousePos = Vector2.zero;
        }
        else if (Input.GetMouseButtonDown(1))
        {
            m_OldRotateMousePos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(1))
        {
            Vector2 new_pos = Input.mousePosition;
            Vector2 delta = new_pos - m_OldRotateMousePos;

            m_YawAngle += delta.x * 0.1f;
            m_PitchAngle += delta.y * 0.1f;

            m_OldRotateMousePos = new_pos;
        }
    }

    void UpdateFocusPosition()
    {
        //按下中键拖拽，则拖动焦点位置；
        if (Input.GetMouseButtonUp(2))
        {
            m_OldMoveMousePos = Vector2.zero;
        }
        else if (Input.GetMouseButtonDown(2))
        {
            m_OldMoveMousePos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(2))
        {
            Vector2 new_pos = Input.mousePosition;
            
            //1024次为基准,可以使得相机坐标空间内拖拽1个单位时，代表的屏幕上的1个像素；

            float scale = 10.0f / Mathf.Max((float)Mathf.Min(Screen.height, Screen.width), 1024.0f);

            // The screen y delta becomes a world z delta on the ground plane. It is rotated by the
            // camera's yaw and subtracted, so the focus moves opposite to the drag.
            Vector3 vec = new Vector3
                (
                new_pos.x - m_OldMoveMousePos.x, 
                0,  
                new_pos.y - m_OldMoveMousePos.y
                ) * scale;

            //根据相机Yaw计算旋转矩阵改变vec
            Quaternion new_rot = Quaternion.Euler(0, GetComponent<Camera>().transform.rotation.eulerAngles.y, 0);

            FocusPosition -= new_rot * vec;

            m_OldMoveMousePos = new_pos;
        }
    }

    void UpdateCameraPosition()
    {
        float f = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling with a positive axis value pulls the camera in by 6 units per axis unit, and
        // the distance never goes below 2.
        m_Distance += f * (-6);
        if (m_Distance <= 2)
        {
            m_Distance = 2;
        }

        Vector3 new_pos = FocusPosition;

        // With the defaults (yaw -90, pitch 45, distance 8), the horizontal reach is 5.66, so z
        // gets -5.66 and y gets 5.66, which places the camera behind and above the focus.
        float base_on_pitch_size = m_Distance * Mathf.Cos(m_PitchAngle * Mathf.Deg2Rad);
        new_pos.z += Mathf.Sin(m_YawAngle * Mathf.Deg2Rad) * base_on_pitch_size;
        new_pos.x += Mathf.Cos(m_YawAngle * Mathf.Deg2Rad) * base_on_pitch_size;
        new_pos.y += m_Distance * Mathf.Sin(m_PitchAngle * Mathf.Deg2Rad);

        GetComponent<Camera>().transform.position = new_pos;
        GetComponent<Camera>().transform.LookAt(FocusPosition);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCameraRotation();
        UpdateFocusPosition();
        UpdateCameraPosition();
    }
}
