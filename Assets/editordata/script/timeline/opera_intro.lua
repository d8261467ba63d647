-- Timeline opera_intro: the camera actor sets the opera camera up at 0.2 s and an elder (NPC
-- display 2002) appears; two subtitle lines from 0.5 s hold the timeline until they are read; both
-- actors leave at 1 s, ending the timeline.
return {
    ActorList = {
        { __UniLuaTypeId__ = "SD_Actor_Camera", ActorId = 1, ActionList = {
            { __UniLuaTypeId__ = "SD_Action_SetupSDCameraSystem", StartTime = 0.2,
              CameraVehiclePosition = { x = 5, y = 0, z = 7 }, PoleLength = 8 },
            { __UniLuaTypeId__ = "SD_Action_SubTitle", StartTime = 0.5, m_Interval = 10,
              m_ContentList = { 9001, 9002 } },
            { __UniLuaTypeId__ = "SD_Action_DestroyActor", StartTime = 1.0, Duration = 0.1 },
        } },
        { __UniLuaTypeId__ = "SD_Actor_Entity", ActorId = 2, ActionList = {
            { __UniLuaTypeId__ = "SD_Action_Entity_Create", StartTime = 0.2, EntityDisplayId = 2002,
              EntityPosition = { x = 6, y = 0, z = 9 }, FaceAngle = 90 },
            { __UniLuaTypeId__ = "SD_Action_DestroyActor", StartTime = 1.0, Duration = 0.1 },
        } },
    },
}
