/*
 * Reports that alignment has ended for one point: its cell, its point sequence, whether the run is
 * patterned and whether the measurement succeeded.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class SinglePointAlignmentCompleteMessage : BaseMessage
    {
        public bool IsPatterned = false;
        public string CellID = "";
        /// <summary>
        ///  选点 1 2 3 4 5
        /// </summary>
        public string PointSeq = "";

        public bool MeasureSuccess = false;
    }
}
