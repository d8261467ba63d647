/// <summary>
/// Friend, black and enemy groups at 1 to 3, with None at 0 and FriendGroupType_Max (4) as the
/// bound.
/// </summary>
internal enum FriendGroupType
{
    FriendGroupType_None = 0,
    FriendGroupType_Friend = 1,
    FriendGroupType_Black = 2,
    FriendGroupType_Enemy = 3,

    FriendGroupType_Max = 4,
};
