// Stand-in for the NGUI library: UICamera, NGUI's event system. Notify(go, funcName, obj) delivers an event the
// way NGUI does: when go is active it calls go.SendMessage(funcName, obj) on every component of go (so
// UIEventListener, UIButton, UIToggle and the game's own OnClick/OnPress... handlers react). A press
// ("OnPress", true) also marks go as the object under the current touch until ("OnPress", false), which is
// what isOverUI reports. The static onClick/onPress... handlers belong to NGUI's touch processing, which the
// host feeds; Notify does not call them.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	public static VoidDelegate onClick;
	public static VoidDelegate onDoubleClick;
	public static BoolDelegate onPress;
	public static VoidDelegate onDragStart;
	public static VectorDelegate onDrag;
	public static VoidDelegate onDragEnd;
	public static ObjectDelegate onDrop;

	// The mouse or the touch being handled: its screen position and the object under it.
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// Where the last event hit the UI, in world space.
	public static Vector3 lastWorldPosition = Vector3.zero;

	public static bool isOverUI { get { return currentTouch.current != null; } }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (!NGUITools.GetActive(go)) return;
		if (funcName == "OnPress" && obj is bool)
		{
			bool pressed = (bool)obj;
			currentTouch.pressed = pressed ? go : null;
			currentTouch.current = pressed ? go : null;
		}
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
