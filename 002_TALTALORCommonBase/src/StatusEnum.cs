namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 圆片状态
    /// </summary>
    public enum StatusEnum
    {

        /// <summary>
        /// Value 0, so it is the default state.
        /// </summary>
        Unknown,
        /// <summary>
        /// 正常
        /// </summary>
        Normal,
        /// <summary>
        /// 警告
        /// </summary>
        Warning,
        /// <summary>
        /// 错误
        /// </summary>
        Error
    }
}
