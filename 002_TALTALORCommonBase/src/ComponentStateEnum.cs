namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 用于判断模块是否连接
    /// </summary>
    public enum ComponentStateEnum
    {
        /// <summary>
        /// 未知
        /// 
        /// </summary>
        Unknown,
        /// <summary>
        /// 连接成功
        /// 
        /// </summary>
        Initialized,
        /// <summary>
        ///  自动退出状态
        /// </summary>
        Terminated,
        /// <summary>
        ///  启动失败状态
        /// </summary>
        PowerOff

    }
}
