// Stand-in for EasyTouch (touch gesture plug-in): the data of one gesture.
using UnityEngine;

public class Gesture
{
	public float deltaPinch;
	public Vector2 deltaPosition;
}
