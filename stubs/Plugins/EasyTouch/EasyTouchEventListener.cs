// Stand-in for the EasyTouch event listener (no file declares it): BuildMainObject adds it beside EasyTouch;
// it passes each EasyTouch gesture event on to the handlers in its lists.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouchEventListener : MonoBehaviour
{
	public static EasyTouchEventListener Me;

	public List<EasyTouch.PinchInHandler> onPinchIn = new List<EasyTouch.PinchInHandler>();
	public List<EasyTouch.PinchOutHandler> onPinchOut = new List<EasyTouch.PinchOutHandler>();
	public List<EasyTouch.Swipe2FingersHandler> onSwipe2Fingers = new List<EasyTouch.Swipe2FingersHandler>();
	public List<EasyTouch.DoubleTap2FingersHandler> onDoubleTap2Fingers = new List<EasyTouch.DoubleTap2FingersHandler>();

	private void Awake()
	{
		Me = this;
	}

	private void OnEnable()
	{
		EasyTouch.On_PinchIn += PinchIn;
		EasyTouch.On_PinchOut += PinchOut;
		EasyTouch.On_Swipe2Fingers += Swipe2Fingers;
		EasyTouch.On_DoubleTap2Fingers += DoubleTap2Fingers;
	}

	private void OnDisable()
	{
		EasyTouch.On_PinchIn -= PinchIn;
		EasyTouch.On_PinchOut -= PinchOut;
		EasyTouch.On_Swipe2Fingers -= Swipe2Fingers;
		EasyTouch.On_DoubleTap2Fingers -= DoubleTap2Fingers;
	}

	private void OnDestroy()
	{
		if (Me == this)
		{
			Me = null;
		}
	}

	private void PinchIn(Gesture gesture)
	{
		foreach (EasyTouch.PinchInHandler h in onPinchIn.ToArray()) h(gesture);
	}

	private void PinchOut(Gesture gesture)
	{
		foreach (EasyTouch.PinchOutHandler h in onPinchOut.ToArray()) h(gesture);
	}

	private void Swipe2Fingers(Gesture gesture)
	{
		foreach (EasyTouch.Swipe2FingersHandler h in onSwipe2Fingers.ToArray()) h(gesture);
	}

	private void DoubleTap2Fingers(Gesture gesture)
	{
		foreach (EasyTouch.DoubleTap2FingersHandler h in onDoubleTap2Fingers.ToArray()) h(gesture);
	}
}
