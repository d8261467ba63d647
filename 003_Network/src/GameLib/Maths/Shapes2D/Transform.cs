namespace GameLib.Maths.Shapes2D
{
    /// <summary>
    /// Placement of a 2D shape for a ray cast. The default value places the shape where its own
    /// Position says (no offset, no rotation), which is how the callers use it.
    /// </summary>
    public struct Transform
    {
    }
}
