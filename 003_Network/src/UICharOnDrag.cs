/*
 * Forwards each drag delta this object receives to an optional assigned callback.
 */
using UnityEngine;

public class UICharOnDrag : MonoBehaviour
{
    public delegate void OnDragCallback(Vector2 delta);
    public OnDragCallback onDrag;

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null)
            onDrag(delta);
    }
}
