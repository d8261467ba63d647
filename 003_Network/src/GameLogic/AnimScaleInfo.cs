namespace GameLogic
{
    /// <summary>
    /// A speed scale of a clip's animation events, in force until end_time (engine time).
    /// </summary>
    public class AnimScaleInfo
    {
        public float scale = 1.0f;
        public float end_time = 0.0f;
    }
}
