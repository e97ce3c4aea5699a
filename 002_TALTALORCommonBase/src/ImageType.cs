namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 保存图片类型
    /// 0 未知
    /// 1 场矫正未测量前
    /// 2 场矫正已测量
    /// 3 轴对准后 
    /// 4 Find COW
    /// 5 Find Notch
    /// 6 Find Flat
    /// </summary>
    public enum ImageType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
        /// <summary>
        /// 场矫正未测量之前
        /// </summary>
        FieldAlignmentBefore,
        /// <summary>
        /// 场矫正已测量
        /// </summary>
        FieldAlignmentComplete,
        /// <summary>
        /// 轴对准后 
        /// </summary>
        AxisAlignment,
        /// <summary>
        /// Find COW
        /// </summary>
        FindCOW,
        /// <summary>
        /// Find Notch
        /// </summary>
        FindNotch,
        /// <summary>
        /// Find Flat
        /// </summary>
        FindFlat,
        /// <summary>
        /// CCD放大倍率确认
        /// </summary>
        CCDMagnification
    }
    /// <summary>
    /// 保存图片的用途
    /// </summary>
    public enum ImageUsage
    {
        /// <summary>
        /// Describes what a saved image is used for.
        /// </summary>
        UI,
        Match,
        Score
    }
}
