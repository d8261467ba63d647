using System.Collections.Generic;

/// <summary>
/// The animation events of one model, by clip name.
/// </summary>
public class ModelAnimationEvnets
{
    public Dictionary<string, List<AnimationEventStruct>> events = new Dictionary<string, List<AnimationEventStruct>>();
}
