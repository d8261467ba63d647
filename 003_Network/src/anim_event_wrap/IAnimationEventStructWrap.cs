namespace anim_event_wrap
{
    /// <summary>
    /// 动画事件格式接口
    /// </summary>
    public interface IAnimationEventStructWrap
    {
        /// <summary>
        /// 从事件结构获取参数
        /// </summary>
        void FromEventStructParameter();

        /// <summary>
        /// 设置参数事件结构
        /// </summary>
        void ToEventStructParameter();
    }
}
