namespace TALTALOR.Common.Base
{
    /// <summary>
    /// Chuck类型
    /// </summary>
    public enum ChuckType
    {
        /// <summary>
        /// The explicit values fix the meaning of stored numbers.
        /// </summary>
        Normal = 0,
        Stress = 1
    }
}
