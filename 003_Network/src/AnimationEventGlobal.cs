using System.Collections.Generic;

/// <summary>
/// The animation events of every model, by model name, and the kinds of event (func_type of
/// AnimationEventStruct).
/// </summary>
public static class AnimationEventGlobal
{
    /// <summary>
    /// In the order of the matching EntityEvent.OnAnimEvent* ids.
    /// </summary>
    public enum EventFuncType
    {
        None = 0,
        SelfEffectTrigger = 1,
        TargetEffectTrigger = 2,
        HitEffectTrigger = 3,
        FlyEffectHitTrigger = 4,
        WeaponHandOver = 5,
        WeaponHandBack = 6,
        HeatBackTrigger = 7,
        PauseSeconds = 8,
        AnimSpeedScale = 9,
        AnimFrameRewind = 10,
    }

    static Dictionary<string, ModelAnimationEvnets> ms_Events = new Dictionary<string, ModelAnimationEvnets>();

    /// <summary>
    /// The events of a model, or null when it has none. With create, a missing model gets an empty
    /// entry that is kept and returned.
    /// </summary>
    public static ModelAnimationEvnets GetEvents(string model_name, bool create)
    {
        ModelAnimationEvnets events = null;
        if (!ms_Events.TryGetValue(model_name, out events) && create)
        {
            events = new ModelAnimationEvnets();
            ms_Events[model_name] = events;
        }
        return events;
    }
}
