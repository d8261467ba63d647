/// <summary>
/// Camera modes, ranked by value: SDCameraSystem only pushes a mode above the current top. Lua
/// pushes these numbers directly (CameraSystem_forlua: FollowMainPlayer 1, OperaCamera 100).
/// </summary>
public enum SDCameraMode
{
    None = 0,
    ThirdPerson = 1,
    OperaCamera = 100,
    // The opera camera under the names its callers use.
    OPERA_CAMERA = OperaCamera,
    SDOpera = OperaCamera,
    CM_ResPreloader = OperaCamera,
}
