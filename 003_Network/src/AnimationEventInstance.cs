/// <summary>
/// One animation event on one clip of an entity: the event read from the model's event table and
/// its run state. passed is set once the clip time has gone past the event, triggered once it has
/// fired, and repeat_count counts the frame rewinds still to do.
/// </summary>
public class AnimationEventInstance
{
    public AnimationEventStruct _event;
    public bool passed = false;
    public bool triggered = false;
    public int repeat_count = 0;
}
