namespace TALTALOR.Common.Base
{
    /// <summary>
    /// RQ_06-图像对准判断处理需求规格书
    /// 3.2 视觉对准图像测量和复号正常终止判断条件
    /// </summary>
    public enum ImageAlignmentType
    {
        /// <summary>
        /// 初次
        /// </summary>
        First,
        /// <summary>
        /// x方向图像比较复唱
        /// </summary>
        Retry,
        /// <summary>
        /// Y方向图像比较复唱 或 没找到图像
        /// </summary>
        MoveYAndRetry,
    }
}
