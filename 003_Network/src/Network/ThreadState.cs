using System.Threading;
using System.Diagnostics;

namespace Network
{
    /// <summary>
    /// 线程状态
    /// </summary>
    internal enum ThreadState
    {
        /// <summary>
        /// 无效状态
        /// </summary>
        State_None = 0,
        /// <summary>
        /// 正常运行状态
        /// </summary>
        State_Run = 1,
        /// <summary>
        /// 等待关闭状态
        /// </summary>
        State_Final = 2,
    }
}
