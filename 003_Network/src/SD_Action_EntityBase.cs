/*
 * Base for entity actions, giving them a yellow editor icon color.
 */
using UnityEngine;

public class SD_Action_EntityBase : SD_Action
{
    public override Color _editor_icon_color
    {
        get { return Color.yellow; }
    }
}
