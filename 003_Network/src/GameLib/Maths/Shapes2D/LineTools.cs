namespace GameLib.Maths.Shapes2D
{
    /// <summary>
    /// Line segment tests of the game's own 2D maths.
    /// </summary>
    public static class LineTools
    {
        /// <summary>
        /// True when segment a0-a1 meets segment b0-b1 (ends included); intersect is the meeting
        /// point. Parallel segments never meet.
        /// </summary>
        public static bool LineIntersect2(Vector2 a0, Vector2 a1, Vector2 b0, Vector2 b1, out Vector2 intersect)
        {
            intersect = new Vector2(0, 0);
            Vector2 da = a1 - a0;
            Vector2 db = b1 - b0;
            float denom = da.X * db.Y - da.Y * db.X;
            if (denom == 0)
            {
                return false;
            }
            Vector2 d0 = b0 - a0;
            float ta = (d0.X * db.Y - d0.Y * db.X) / denom;
            float tb = (d0.X * da.Y - d0.Y * da.X) / denom;
            if (ta < 0 || ta > 1 || tb < 0 || tb > 1)
            {
                return false;
            }
            intersect = a0 + da * ta;
            return true;
        }
    }
}
