/*
 * End-of-process message; by default it clears results and the wafer map without refreshing the
 * map, and marks a non-patterned, non-stress run.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class CompleteProcessMessage : BaseMessage
    {
        public bool AllCycleComplete = true;
        public bool ClearResult = true;
        public bool ClearWaferMap = true;
        public bool RefreshWaferMap = false;

        /// <summary>
        /// 是否是图形测量 
        /// </summary>
        public bool IsPatterned = false;

        public bool IsStress = false;
    }
}
