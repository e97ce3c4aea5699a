namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 机型
    /// SS--集约线
    /// IM--国产线
    /// FD--通用线
    /// </summary>
    public enum MachineSeries
    {
        /// <summary>
        /// 未定
        /// </summary>
        Undefined,
        /// <summary>
        /// 集约线
        /// </summary>
        SS,
        /// <summary>
        /// 国产线
        /// </summary>
        IM,
        /// <summary>
        /// FD is the general line, as listed above.
        /// </summary>
        FD
    }
}
