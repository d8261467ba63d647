/// <summary>
/// Attach points of an entity; the value indexes SDEntityTargetEffect.EntityTargetVirtualNodeEnum_STRING
/// ("&lt;null&gt;", "root", ..., "right_hand1.weapon_effect" at 8, "right_hand1.weapon_trail" at 9).
/// </summary>
public enum EntityTargetVirtualNodeEnum
{
    en_Virtual_None = 0,
    Invalid = en_Virtual_None,
    VIRTUAL_NODE_BASEPOINT = 1,
    EntityTargetVirtualNode_right_hand_1_weapon_effect1 = 8,
    EntityTargetVirtualNode_right_hand_1_trail_effect1 = 9,
    EntityTargetVirtualNode_self = 14,
}
