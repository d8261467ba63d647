using UnityEngine;

/// <summary>
/// An entity's model: the avatar object and its named virtual nodes (bones effects attach to).
/// </summary>
public interface IAvatarComponent
{
    GameObject _GetAvatar();

    Transform _GetVirtualNode(string node_name);
}
