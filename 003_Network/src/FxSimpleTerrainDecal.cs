using UnityEngine;

/// <summary>
/// A decal laid on the ground under its object (blob shadows). Nothing is drawn here; subclasses
/// place it.
/// </summary>
public class FxSimpleTerrainDecal : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void LateUpdate()
    {
    }
}
