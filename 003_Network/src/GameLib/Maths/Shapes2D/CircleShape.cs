using System;

namespace GameLib.Maths.Shapes2D
{
    /// <summary>
    /// A circle on the ground plane (x and z of the world).
    /// </summary>
    public class CircleShape
    {
        public Vector2 Position;
        public float Radius;

        /// <summary>
        /// Casts the segment Point1-Point2 of input against the circle. True when the segment
        /// enters the circle within MaxFraction of its length; output then holds the fraction where
        /// it enters and the circle's normal there. A segment starting inside does not hit.
        /// </summary>
        public bool RayCast(out RayCastOutput output, ref RayCastInput input, ref Transform transform, int childIndex)
        {
            output = new RayCastOutput();
            Vector2 s = input.Point1 - Position;
            float b = Vector2.Dot(s, s) - Radius * Radius;
            Vector2 r = input.Point2 - input.Point1;
            float c = Vector2.Dot(s, r);
            float rr = Vector2.Dot(r, r);
            float sigma = c * c - rr * b;
            if (sigma < 0.0f || rr < float.Epsilon)
                return false;
            float a = -(c + (float)Math.Sqrt(sigma));
            if (0.0f <= a && a <= input.MaxFraction * rr)
            {
                a /= rr;
                output.Fraction = a;
                Vector2 n = s + r * a;
                float len = n.Length();
                output.Normal = len > 0.0f ? n * (1.0f / len) : n;
                return true;
            }
            return false;
        }
    }
}
