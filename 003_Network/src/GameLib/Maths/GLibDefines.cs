namespace GameLib.Maths
{
    /// <summary>
    /// 包含关系
    /// </summary>
    public enum ContainmentType
    {
        /// <summary>
        /// 不相交
        /// </summary>
        Disjoint = 0,
        /// <summary>
        /// 包含
        /// </summary>
        Contains = 1,
        /// <summary>
        /// 相交
        /// </summary>
        Intersects = 2
    }

    /// <summary>
    /// Plane和Aabb的关系
    /// </summary>
    public enum PlaneIntersectionType
    {
        /// <summary>
        /// Aabb就在Plane的正面
        /// </summary>
        Front = 0,
        /// <summary>
        /// Aabb就在Plane的背面
        /// </summary>
        Back = 1,
        /// <summary>
        /// Aabb与Plane相交
        /// </summary>
        Intersecting = 2
    }
}

namespace GameLib.Maths.Shapes2D
{
    /// <summary>
    /// 射线碰撞输入
    /// </summary>
    public struct RayCastInput
    {
        /// <summary>
        /// 最大比例
        /// </summary>
        public float MaxFraction;
        /// <summary>
        /// 线段起点
        /// </summary>
        public Vector2 Point1;
        /// <summary>
        /// 线段终点
        /// </summary>
        public Vector2 Point2;
    }
    /// <summary>
    /// 射线碰撞输出
    /// </summary>
    public struct RayCastOutput
    {
        /// <summary>
        /// 射线碰撞位置比例。
        /// 最终碰撞位置可以根据起点和终点的线性插值得到
        /// </summary>
        public float Fraction;
        /// <summary>
        /// 碰撞点处对应平面的法线
        /// </summary>
        public Vector2 Normal;
    }

}
