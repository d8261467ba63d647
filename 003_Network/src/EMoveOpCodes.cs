/// <summary>
/// Movement opcodes numbered 1 to 22 with no zero member, made up of start and stop pairs for
/// forward, backward, strafe, turn, pitch and swim, plus jump, run or walk mode, fall land, facing,
/// pitch set, heartbeat and rush.
/// </summary>
public enum EMoveOpCodes
{
    MSG_MOVE_START_FORWARD = 1,
    MSG_MOVE_START_BACKWARD = 2,
    MSG_MOVE_STOP = 3,
    MSG_MOVE_START_STRAFE_LEFT = 4,
    MSG_MOVE_START_STRAFE_RIGHT = 5,
    MSG_MOVE_STOP_STRAFE = 6,
    MSG_MOVE_JUMP = 7,
    MSG_MOVE_START_TURN_LEFT = 8,
    MSG_MOVE_START_TURN_RIGHT = 9,
    MSG_MOVE_STOP_TURN = 10,
    MSG_MOVE_START_PITCH_UP = 11,
    MSG_MOVE_START_PITCH_DOWN = 12,
    MSG_MOVE_STOP_PITCH = 13,
    MSG_MOVE_SET_RUN_MODE = 14,
    MSG_MOVE_SET_WALK_MODE = 15,
    MSG_MOVE_FALL_LAND = 16,
    MSG_MOVE_START_SWIM = 17,
    MSG_MOVE_STOP_SWIM = 18,
    MSG_MOVE_SET_FACING = 19,
    MSG_MOVE_SET_PITCH = 20,
    MSG_MOVE_HEARTBEAT = 21,
    MSG_MOVE_RUSH = 22,
}
