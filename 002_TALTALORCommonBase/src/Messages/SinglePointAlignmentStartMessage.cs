namespace TALTALOR.Common.Base.Messages
{
    /// <summary>
    /// 单点对准开始
    /// </summary>
    public class SinglePointAlignmentStartMessage : BaseMessage
    {
        /// <summary>
        /// 单点对准是否成功
        /// </summary>
        public bool FieldAlignmentSuccess = false;
        /// <summary>
        /// 是否是有图形的测量
        /// </summary>
        public bool IsPatterned = false;

        /// <summary>
        /// Empty by default.
        /// </summary>
        public string CellID = "";
        /// <summary>
        ///  选点 1 2 3 4 5
        /// </summary>
        public string PointSeq = "";
    }
}
