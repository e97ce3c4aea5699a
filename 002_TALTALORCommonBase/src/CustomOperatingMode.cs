namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 操作模式
    /// </summary>
    public enum CustomOperatingMode
    {
        /// <summary>
        /// Service
        /// </summary>
        Service,
        /// <summary>
        /// Engineering
        /// </summary>
        Engineering,
        /// <summary>
        /// Production
        /// </summary>
        Production
    }
}
