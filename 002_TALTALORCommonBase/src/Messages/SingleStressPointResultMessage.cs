/*
 * Stress result for one point as name/value strings, plus its point sequence; the dictionary
 * starts empty, not null.
 */
using System.Collections.Generic;

namespace TALTALOR.Common.Base.Messages
{
    /// <summary>
    /// 单点结果
    /// </summary>
    public class SingleStressPointResultMessage : BaseMessage
    {
        /// <summary>
        /// 应力测量结果
        /// </summary>
        public Dictionary<string,string> StressResult = new Dictionary<string, string>();
        public string PointSeq = "";
    }
}
