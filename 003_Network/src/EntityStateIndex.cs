/// <summary>
/// Indices for entity bool states: the named states use 1 to 19 and leave 0 unused, while
/// ES_MAX_NUM (64) sets the upper bound, so a new state must take a free index below 64, such as
/// 20. These are const ints, so other assemblies copy the numbers in when they are built.
/// </summary>
public static class EntityStateIndex
{
    public const int ES_DEAD = 1;
    public const int ES_JUMP = 2;
    public const int ES_RIDE = 3;
    public const int ES_CAN_USE_SKILL_CLIENT = 4;
    public const int ES_CAN_USE_ITEM_CLIENT = 5;
    public const int ES_SERVER_CONTROL_FLY = 6;
    public const int ES_USEING_SKILL = 7;
    public const int ES_NO_SHADOW = 8;
    public const int ES_NO_MODEL_EFFECT = 9;
    public const int ES_SWITCH_SCENE_CANNOT_MOVE = 10;
    public const int ES_DRAGON_SOUL_TRANSING = 11;
    public const int ES_FROZEN = 12;
    public const int ES_HIDE = 13;
    public const int ES_PARALYSIS = 14;
    public const int ES_MEDITATION = 15;
    public const int ES_STIFF = 16;
    public const int ES_FAKE = 17;
    public const int ES_LOCK_OPERATOR = 18;
    public const int ES_FIGHTING = 19;
    public const int ES_MAX_NUM = 64;
}
