namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 机型
    /// Real--真实
    /// Sim--模拟
    /// </summary>
    public enum SimModeEnum
    {
        /// <summary>
        /// 真实
        /// </summary>
        Real,
        /// <summary>
        /// 模拟
        /// </summary>
        Sim
    }
}
