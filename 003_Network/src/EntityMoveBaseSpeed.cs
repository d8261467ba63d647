/*
 * Table row giving a base movement speed for each model and animation pair.
 */
using UnityEngine;

public class EntityMoveBaseSpeed
{
    public string ModelName = "";
    public string AnimName = "";
    public float BaseSpeed;
}
