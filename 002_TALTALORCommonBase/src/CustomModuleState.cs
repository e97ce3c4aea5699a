namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 模块状态值
    /// </summary>
    public enum CustomModuleState
    {
        /// <summary>
        /// 未初始化
        /// </summary>
        NotInitialized,
        /// <summary>
        /// 初始化中
        /// </summary>
        Initializing,
        /// <summary>
        /// 空闲状态
        /// </summary>
        Idle,
        /// <summary>
        /// 模块工作中
        /// </summary>
        Busy,
        /// <summary>
        /// 保留状态
        /// </summary>
        Paused,
        /// <summary>
        /// 失效状态
        /// </summary>
        Faulted,
        /// <summary>
        /// 中止中
        /// </summary>
        Aborting
    }
}
