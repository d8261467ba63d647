// Stand-in for the NGUI library: UIButtonColor, a control's visual state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	// Only the look changes; whether the control takes clicks is left as it is.
	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}
