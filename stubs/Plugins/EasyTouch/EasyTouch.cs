// Stand-in for EasyTouch (touch gesture plug-in): the component BuildMainObject adds; it reads no touches itself,
// it raises the gesture events for what the host example (or a test) hands to EasyTouch.Feed while a component is enabled.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public enum GestureType
	{
		PinchIn,
		PinchOut,
		Swipe2Fingers,
		DoubleTap2Fingers,
	}

	public delegate void PinchInHandler(Gesture gesture);
	public delegate void PinchOutHandler(Gesture gesture);
	public delegate void Swipe2FingersHandler(Gesture gesture);
	public delegate void DoubleTap2FingersHandler(Gesture gesture);

	public static event PinchInHandler On_PinchIn;
	public static event PinchOutHandler On_PinchOut;
	public static event Swipe2FingersHandler On_Swipe2Fingers;
	public static event DoubleTap2FingersHandler On_DoubleTap2Fingers;

	private static EasyTouch s_Instance;

	private void OnEnable()
	{
		s_Instance = this;
	}

	private void OnDisable()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	/// <summary>Delivers one gesture; returns false when no EasyTouch component is enabled to take it.</summary>
	public static bool Feed(GestureType type, Gesture gesture)
	{
		if (s_Instance == null)
		{
			return false;
		}
		switch (type)
		{
			case GestureType.PinchIn:
				if (On_PinchIn != null) On_PinchIn(gesture);
				break;
			case GestureType.PinchOut:
				if (On_PinchOut != null) On_PinchOut(gesture);
				break;
			case GestureType.Swipe2Fingers:
				if (On_Swipe2Fingers != null) On_Swipe2Fingers(gesture);
				break;
			case GestureType.DoubleTap2Fingers:
				if (On_DoubleTap2Fingers != null) On_DoubleTap2Fingers(gesture);
				break;
		}
		return true;
	}
}
