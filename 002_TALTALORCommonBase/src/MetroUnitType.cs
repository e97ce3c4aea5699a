namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 测量单元类型
    /// MetroUnitA测量单元A
    /// MetroUnitB测量单元B
    /// </summary>
    public enum MetroUnitType
    {
        /// <summary>
        /// 测量单元A
        /// </summary>
        MetroUnitA,

        /// <summary>
        /// 测量单元B
        /// </summary>
        MetroUnitB
    }
}
