namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 探针台载物台的状态
    /// </summary>
    public enum WaferStatus
    {
        /// <summary>
        /// The flags are decimal digits: hundreds for the top pin, tens for the low pin, units for
        /// the stage. For example, 101 is on stage plus top pin. 888 lies outside that scheme.
        /// </summary>
        Unknown = 888,
        /// <summary>
        /// 没有晶片
        /// </summary>
        NoWafer = 0,
        /// <summary>
        ///在top pin上
        /// </summary>
        OnTopPin = 100,
        /// <summary>
        /// 在低销上
        /// </summary>
        OnLowPin = 10,
        /// <summary>
        /// 在双销上
        /// </summary>
        OnBothPin = 110,
        /// <summary>
        /// 在Stage上
        /// </summary>
        OnStage = 1,
        /// <summary>
        /// 在Stage和Top pin上
        /// </summary>
        OnStageAndTopPin = 101,
        /// <summary>
        /// 在舞台和下销上
        /// </summary>
        OnStageAndLowPin = 11,
        /// <summary>
        /// 在舞台和两个引脚上
        /// </summary>
        OnStageAndBothPin = 111


    }
}
