using UnityEngine;

/// <summary>
/// A cutscene entity action that moves its actor along a path from a start to an end point.
/// </summary>
public interface ISD_Action_Entity_Path_Tracker
{
    Vector3 getStartPoint();

    Vector3 getEndPoint();
}
