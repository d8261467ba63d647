namespace GameLib.Maths.Shapes2D
{
    /// <summary>
    /// Placement of a 2D shape for a ray cast. Only the identity is used (the shape stays where its
    /// own Position says), which is also the default value.
    /// </summary>
    public struct Transform
    {
        public void SetIdentity()
        {
        }
    }
}
